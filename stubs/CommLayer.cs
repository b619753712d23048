// Stand-in for the larger program's communication layer (CommLayer and CommLayerInterface):
// only the members FeatureDiagnostics and the stand-ins call.
using NetworkLayout;

namespace CommLayer
{
    public interface ICommunicationManager
    {
        /// <summary>
        /// Reads length bytes from address on in the node's memory bank.
        /// </summary>
        CommLayerInterface.CommunicationMessage ReadMemoryBank(ushort memoryBank, byte address, int length, NetworkNode node);
    }

    public interface ICommunicationLayer
    {
        void TrackStart();
        void TrackStopCounting();
    }
}

namespace CommLayerInterface
{
    public enum Success
    {
        Ok,
        Error
    }

    public enum ReadWriteStatus
    {
        Read,
        ReadingDiagnostics,
        ControlDiagnosticsOutputValues,
        Go,
        UploadParameter
    }

    public class CommunicationMessage
    {
        /// <summary>The address that was read.</summary>
        public byte Addr { get; set; }
        public byte[] Data { get; set; }
        public Success Result { get; set; }
    }
}
