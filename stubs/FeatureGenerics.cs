// Stand-in for the larger program's FeatureGenerics: the script and data handler bases that
// FeatureDiagnostics builds on. Reads run at once, one after the other, in the order queued.
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureGenerics
{
    public enum Success
    {
        Ok,
        Canceled,
        Error
    }

    public class ResultEventArgs : EventArgs
    {
        public Success Success { get; set; }
        public string Message { get; set; }
    }

    public static class FeatureGenericStrings
    {
        public const string DataHandler_Ok = "Ok";
        public const string DataHandler_Error_CommunicationFailure = "Communication failure";
    }
}

namespace FeatureGenerics.Scripts
{
    public abstract class FeatureScript
    {
        protected const int SIZE_BYTE = 1;
        protected const int SIZE_SHORT_BYTES = 2;
        protected const int SIZE_INT = 4;
        /// <summary>Bytes read for the fault history.</summary>
        protected const int N_REMEMBER_FAULT_CODES_ADDR = 16;
        /// <summary>Bytes of one fault history entry.</summary>
        protected const int N_HISTORY_FAULT_CODES_PARAMETERS_SIZE = 2;

        private readonly ICommunicationManager _commManager;

        protected FeatureScript(ICommunicationManager commManager, CancellationToken cancellationToken)
        {
            _commManager = commManager;
        }

        /// <summary>Raised with the feature name, the node and whether the read succeeded.</summary>
        public event Action<string, NetworkNode, bool> FeatureReceived;

        public abstract List<ushort> UsedMemoryBanks();

        /// <summary>
        /// Reads through the communication manager and hands a successful reply to the handler; a
        /// failed read calls no handler.
        /// </summary>
        protected void ReadMemoryBank(ushort memoryBank, byte address, int length, Action<CommunicationMessage> handler, NetworkNode node)
        {
            CommunicationMessage message = _commManager.ReadMemoryBank(memoryBank, address, length, node);
            if (message.Result == CommLayerInterface.Success.Ok)
            {
                handler(message);
            }
        }

        protected void QueueActions(List<Action> actions, int values, ReadWriteStatus status, NetworkNode node)
        {
            foreach (Action action in actions)
            {
                action();
            }
        }

        protected void QueueAction(Action action, int values, ReadWriteStatus status, NetworkNode node)
        {
            action();
        }

        protected void InvokeFeatureReceivedEvent(string featureName, NetworkNode node, bool result)
        {
            FeatureReceived?.Invoke(featureName, node, result);
        }
    }
}

namespace FeatureGenerics.DataHandler
{
    public abstract class FeatureDataHandlerBase
    {
        protected FeatureDataHandlerBase(object viewModel, Feature feature)
        {
            TempModel = viewModel;
        }

        /// <summary>The view model the handler fills.</summary>
        public object TempModel { get; }

        /// <summary>Set by the host before a read.</summary>
        public Scripts.FeatureScript Script { get; set; }

        /// <summary>Set by the host before a read.</summary>
        public NetworkNode ReadNode { get; set; }

        protected void ExecuteReadWriteFunction(Action function, string featureId)
        {
            function();
        }

        public abstract void HandleFeatureDataReceived(string featureName);

        public abstract void ReadConfiguration();
    }
}
