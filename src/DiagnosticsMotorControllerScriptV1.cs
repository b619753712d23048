/*
 * Reads motor controller counters from one memory bank and turns them into display values. The
 * base UpdateDiagnostics clears the lists and then calls ReadSpecificDiagnostics, which queues a
 * read of DIAGNOSTICS_MB starting at START_BYTE_ADDR. The reply goes to
 * HandleMotorControllerDiagnostics, which decodes seven 32-bit counters from the first 28 data
 * bytes. It appends them to the base class's time and single lists, where GetDiagnosticsValues
 * later collects them.
 */
using CommLayerInterface;
using NetworkLayout;
using System.Collections.Generic;

namespace FeatureDiagnostics
{
    public class DiagnosticsMotorControllerScriptV1 : DiagnosticsScript
    {
        #region Defines/Nested

        /// <summary>
        /// The bank holding the counters, and the only entry UsedMemoryBanks reports for this
        /// script.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0xC705;
        /// <summary>
        /// The offset inside the bank that is passed to the read as its start address.
        /// </summary>
        private const byte START_BYTE_ADDR = 4;

        #endregion

        #region Constructor

        public DiagnosticsMotorControllerScriptV1(CommLayer.ICommunicationManager commManager, Utility.Types.CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {

        }

        #endregion

        #region Members

        /// <summary>
        /// Returns the single bank this script reads, which matches the bank used in
        /// ReadSpecificDiagnostics.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { DIAGNOSTICS_MB };
        }

        #endregion

        #region Protected Methods

        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            // The read is queued through QueueAction rather than run at once. The handler reads
            // Data[0] through Data[27], so the reply must carry at least 28 bytes. A shorter reply
            // throws IndexOutOfRangeException during decoding, before any value is added to the
            // lists.
            QueueAction(() => ReadMemoryBank(DIAGNOSTICS_MB, START_BYTE_ADDR, Utility.FeatureSet.DiagnosticsMotorController.Values / 2, HandleMotorControllerDiagnostics, node), Utility.FeatureSet.DiagnosticsMotorController.Values, ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Each counter takes four consecutive bytes, with the first byte most significant. If
        /// ByteShift is 8, bytes 00 00 01 2C give 300. Values are added in reply order, alternating
        /// between the time list and the single list, so each list keeps the lamp, tilt, pan, zoom
        /// order.
        /// </summary>
        protected void HandleMotorControllerDiagnostics(CommunicationMessage message)
        {
            // Each byte is cast to uint before shifting. Otherwise the shift would run in int
            // arithmetic and a top byte of 0x80 or more would land in the sign bit.
            uint lampOnTimeHours = (uint)message.Data[0] << (Utility.Constants.ByteShift * 3) | (uint)message.Data[1] << (Utility.Constants.ByteShift * 2) | (uint)message.Data[2] << Utility.Constants.ByteShift | message.Data[3];
            uint tiltMotorMoveCount = (uint)message.Data[4] << (Utility.Constants.ByteShift * 3) | (uint)message.Data[5] << (Utility.Constants.ByteShift * 2) | (uint)message.Data[6] << Utility.Constants.ByteShift | message.Data[7];
            uint tiltMotorOnTimeHours = (uint)message.Data[8] << (Utility.Constants.ByteShift * 3) | (uint)message.Data[9] << (Utility.Constants.ByteShift * 2) | (uint)message.Data[10] << Utility.Constants.ByteShift | message.Data[11];
            uint panMotorMoveCount = (uint)message.Data[12] << (Utility.Constants.ByteShift * 3) | (uint)message.Data[13] << (Utility.Constants.ByteShift * 2) | (uint)message.Data[14] << Utility.Constants.ByteShift | message.Data[15];
            uint panMotorOnTimeHours = (uint)message.Data[16] << (Utility.Constants.ByteShift * 3) | (uint)message.Data[17] << (Utility.Constants.ByteShift * 2) | (uint)message.Data[18] << Utility.Constants.ByteShift | message.Data[19];
            uint zoomMotorMoveCount = (uint)message.Data[20] << (Utility.Constants.ByteShift * 3) | (uint)message.Data[21] << (Utility.Constants.ByteShift * 2) | (uint)message.Data[22] << Utility.Constants.ByteShift | message.Data[23];
            uint zoomMotorOnTimeHours = (uint)message.Data[24] << (Utility.Constants.ByteShift * 3) | (uint)message.Data[25] << (Utility.Constants.ByteShift * 2) | (uint)message.Data[26] << Utility.Constants.ByteShift | message.Data[27];

            // The on-time counters are hours.
            TimeDiagnosticsValues.Add(
                new TimeDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.LampOnTime,
                    DisplayUnit = DiagnosticsTextResource.Unit.Hours,
                    DriverValue = lampOnTimeHours
                }
                );

            // Move counts have no unit, so they go to the single list, while the on-times go to
            // the time list with Unit.Hours.
            SingleDiagnosticsValues.Add(
                new SingleDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.TiltMotorMoveCount,
                    DriverValue = tiltMotorMoveCount
                }
                );

            TimeDiagnosticsValues.Add(
                new TimeDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.TiltMotorOnTime,
                    DisplayUnit = DiagnosticsTextResource.Unit.Hours,
                    DriverValue = tiltMotorOnTimeHours
                }
                );

            SingleDiagnosticsValues.Add(
                new SingleDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.PanMotorMoveCount,
                    DriverValue = panMotorMoveCount
                }
                );

            TimeDiagnosticsValues.Add(
                new TimeDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.PanMotorOnTime,
                    DisplayUnit = DiagnosticsTextResource.Unit.Hours,
                    DriverValue = panMotorOnTimeHours
                }
                );

            SingleDiagnosticsValues.Add(
                new SingleDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.ZoomMotorMoveCount,
                    DriverValue = zoomMotorMoveCount
                }
                );

            TimeDiagnosticsValues.Add(
                new TimeDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.ZoomMotorOnTime,
                    DisplayUnit = DiagnosticsTextResource.Unit.Hours,
                    DriverValue = zoomMotorOnTimeHours
                }
                );
        }

        #endregion
    }
}
