/*
 * Reads the stored fault-code history from memory bank 0x2900 and adds one numbered single value
 * per entry. ReadSpecificDiagnostics queues one read, and its handler walks the returned bytes
 * entry by entry.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset4ScriptV1 : DiagnosticsScript
    {
        private const ushort DIAGNOSTICS_MB = 0x2900;
        
        private const byte HISTORY_FAULT_CODES_ADDR = 0x04;
        
        #region Constructors

        public DiagnosticsLedSubset4ScriptV1(ICommunicationManager commManager, CancellationToken cancellationToken = null) : base(commManager, cancellationToken)
        {
        }

        #endregion Constructors

        #region Public Methods

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { DIAGNOSTICS_MB };
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            QueueAction(() => ReadHistoryFaultCodesValues(node), FeatureSet.DiagnosticsLed.Values, ReadWriteStatus.UploadParameter, node);
        }

        protected void ReadHistoryFaultCodesValues(NetworkNode node)
        {
            // The read starts at offset 0x04, and its length comes from the base constant
            // N_REMEMBER_FAULT_CODES_ADDR.
            ReadMemoryBank(DIAGNOSTICS_MB, HISTORY_FAULT_CODES_ADDR, N_REMEMBER_FAULT_CODES_ADDR, HandleHistoryFaultCodes, node);
        }

        protected void HandleHistoryFaultCodes(CommunicationMessage message)
        {
            // Entries are numbered 1, 2, 3 and so on.
            int faultNumber = 1;
            // Steps by N_HISTORY_FAULT_CODES_PARAMETERS_SIZE and takes only the first byte of each
            // entry, so with 2-byte entries and 6 bytes of data, bytes 0, 2 and 4 become codes 1,
            // 2 and 3; empty data adds nothing, and a trailing partial entry still yields a code.
            for (int index = 0; index < message.Data.Length; index += N_HISTORY_FAULT_CODES_PARAMETERS_SIZE)
            {
                byte fault = message.Data[index];
                SingleDiagnosticsValue faultCode = new SingleDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.HistoryFaultCode,
                    DisplayNameExt = faultNumber,
                    DriverValue = fault
                };
                SingleDiagnosticsValues.Add(faultCode);
                faultNumber++;
            }
        }

        #endregion Protected Methods
    }
}
