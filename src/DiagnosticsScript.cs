/*
 * Base class for diagnostics scripts, owning four typed value lists that subclasses fill and six
 * fields that helper reads fill. UpdateDiagnostics zeros the fields, empties the lists and then
 * calls the subclass's ReadSpecificDiagnostics. Replies to the helper reads arrive in the two
 * handlers, and each handler decodes two 16-bit values. GetDiagnosticsValues flattens the lists in
 * a fixed order, and the histogram helpers turn raw bin bytes into labelled list items.
 */
using NetworkLayout;
using System.Collections.Generic;

namespace FeatureDiagnostics
{
    public abstract class DiagnosticsScript : FeatureGenerics.Scripts.FeatureScript
    {
        /// <summary>
        /// The bank read by ReadNtcCharaceristics.
        /// </summary>
        private const ushort MTP_MB = 0xCF06;
        /// <summary>
        /// The bank read by ReadDeviceProperties.
        /// </summary>
        private const ushort LED_PRODUCT_PROPERTIES_MB = 0xCF32;

        /// <summary>
        /// Start offsets for the two helper reads. Each handler compares the reply's Addr with its
        /// own offset and ignores any other reply.
        /// </summary>
        private const byte NTC_CHARACTERISTICS_ADDR = 13;
        private const byte CURRENT_AND_VOLTAGE_ADDR = 6;

        /// <summary>
        /// Hands both on to the feature script and creates the four empty value lists.
        /// </summary>
        protected DiagnosticsScript(CommLayer.ICommunicationManager commManager, Utility.Types.CancellationToken cancellationToken)
            : base(commManager, cancellationToken)
        {
            SingleDiagnosticsValues = new List<SingleDiagnosticsValue>();
            TimeDiagnosticsValues = new List<TimeDiagnosticsValue>();
            BitDiagnosticsValues = new List<BitDiagnosticsValue>();
            ListDiagnosticsValues = new List<ListDiagnosticsValue>();
        }

        /// <summary>
        /// Called last in UpdateDiagnostics, after every list is cleared. Implementations add their
        /// values here, either directly or through queued reads.
        /// </summary>
        protected abstract void ReadSpecificDiagnostics(NetworkNode node);

        /// <summary>
        /// These fields are filled by the two handlers below. A zero means the value has not been
        /// set since the last update.
        /// </summary>
        protected int DriverBeta { get; set; }
        protected int DriverR { get; set; }
        protected int LedModuleBeta { get; set; }
        protected int LedModuleR { get; set; }
        protected int MaxCurrent { get; set; }
        protected int MaxVoltage { get; set; }

        protected IList<SingleDiagnosticsValue> SingleDiagnosticsValues { get; set; }
        protected IList<TimeDiagnosticsValue> TimeDiagnosticsValues { get; set; }
        protected IList<BitDiagnosticsValue> BitDiagnosticsValues { get; set; }
        protected IList<ListDiagnosticsValue> ListDiagnosticsValues { get; set; }

        /// <summary>
        /// Builds a new list with its capacity preset to the total and copies the items in the
        /// order single, time, bit, list. Changing the returned list leaves the script's own lists
        /// untouched.
        /// </summary>
        internal IList<DiagnosticsValue> GetDiagnosticsValues()
        {
            List<DiagnosticsValue> diagnosticsValues = new List<DiagnosticsValue>(SingleDiagnosticsValues.Count + TimeDiagnosticsValues.Count + BitDiagnosticsValues.Count + ListDiagnosticsValues.Count);

            diagnosticsValues.AddRange(SingleDiagnosticsValues);
            diagnosticsValues.AddRange(TimeDiagnosticsValues);
            diagnosticsValues.AddRange(BitDiagnosticsValues);
            diagnosticsValues.AddRange(ListDiagnosticsValues);

            return diagnosticsValues;
        }

        internal void UpdateDiagnostics(NetworkNode node)
        {
            // The NTC values and the maxima are reset before each read, so no value of an earlier
            // read is used.
            DriverBeta = 0;
            DriverR = 0;
            LedModuleBeta = 0;
            LedModuleR = 0;
            MaxCurrent = 0;
            MaxVoltage = 0;

            // Clearing before the specific read stops values from piling up across updates. The
            // same list objects are emptied, not replaced.
            SingleDiagnosticsValues.Clear();
            TimeDiagnosticsValues.Clear();
            BitDiagnosticsValues.Clear();
            ListDiagnosticsValues.Clear();

            ReadSpecificDiagnostics(node);
        }

        /// <summary>
        /// Requests four bytes from the MTP bank. HandleNtcCharacteristics decodes them when the
        /// reply arrives.
        /// </summary>
        protected void ReadNtcCharaceristics(NetworkNode node)
        {
            ReadMemoryBank(MTP_MB, NTC_CHARACTERISTICS_ADDR, 4, HandleNtcCharacteristics, node);
        }

        /// <summary>
        /// Requests four bytes from the product properties bank, and HandleDeviceProperties decodes
        /// them.
        /// </summary>
        protected void ReadDeviceProperties(NetworkNode node)
        {
            ReadMemoryBank(LED_PRODUCT_PROPERTIES_MB, CURRENT_AND_VOLTAGE_ADDR, 4, HandleDeviceProperties, node);
        }

        /// <summary>
        /// Replies from any other address leave the fields unchanged. Each value is 16 bits with
        /// the first byte high. If ByteShift is 8, bytes 0x0F 0xA0 give 4000 for LedModuleBeta.
        /// </summary>
        protected void HandleNtcCharacteristics(CommLayerInterface.CommunicationMessage message)
        {
            byte addr = message.Addr;

            if (addr == NTC_CHARACTERISTICS_ADDR)
            {
                byte ledBetaMsb = message.Data[0];
                byte ledBetaLsb = message.Data[1];
                byte ledRMsb = message.Data[2];
                byte ledRLsb = message.Data[3];

                LedModuleBeta = ledBetaMsb << Utility.Constants.ByteShift | ledBetaLsb;
                LedModuleR = ledRMsb << Utility.Constants.ByteShift | ledRLsb;
            }
        }

        /// <summary>
        /// Uses the same layout as the NTC handler: current first and then voltage, each as 16 bits
        /// with the first byte high.
        /// </summary>
        protected void HandleDeviceProperties(CommLayerInterface.CommunicationMessage message)
        {
            byte addr = message.Addr;

            if (addr == CURRENT_AND_VOLTAGE_ADDR)
            {
                byte maxCurrentMsb = message.Data[0];
                byte maxCurrentLsb = message.Data[1];
                byte maxVoltageMsb = message.Data[2];
                byte maxVoltageLsb = message.Data[3];

                MaxCurrent = maxCurrentMsb << Utility.Constants.ByteShift | maxCurrentLsb;
                MaxVoltage = maxVoltageMsb << Utility.Constants.ByteShift | maxVoltageLsb;
            }
        }

        /// <summary>
        /// Splits driverData into numberOfBins slices of numberOfBytesInBin bytes, with bin i
        /// starting at i * numberOfBytesInBin. With 3 bins of 4 bytes, bin 2 covers bytes 8 to 11.
        /// driverData needs at least numberOfBins * numberOfBytesInBin bytes and
        /// displayabeBinRanges at least numberOfBins entries, otherwise Array.Copy or the indexer
        /// throws.
        /// </summary>
        protected List<DiagnosticsValueListItem> GetListItemsFromDriverData(byte[] driverData, int numberOfBins, int numberOfBytesInBin, List<HistogramBinRange> displayabeBinRanges)
        {
            byte[] binBytes;
            List<DiagnosticsValueListItem> listItems = new List<DiagnosticsValueListItem>();

            for (int i = 0; i < numberOfBins; i++)
            {
                DiagnosticsValueListItem listItem = new DiagnosticsValueListItem
                {
                    DisplayName = GetDisplayableBinRangeString(displayabeBinRanges[i])
                };

                binBytes = new byte[numberOfBytesInBin];

                System.Array.Copy(driverData, i * numberOfBytesInBin, binBytes, 0, numberOfBytesInBin);

                uint value = Utility.Conversion.ToUInt(binBytes);

                listItem.DriverValue = (int)value;

                listItems.Add(listItem);
            }

            return listItems;
        }

        /// <summary>
        /// A missing lower bound gives "&lt;upper" and a missing upper bound gives "&gt;lower";
        /// otherwise the label is "lower - upper", so bounds 20 and 40 give "20 - 40". If both
        /// bounds are null, the first test wins and the label is just "&lt;".
        /// </summary>
        protected string GetDisplayableBinRangeString(HistogramBinRange binRange)
        {
            if (binRange.LowerBoundFromHigherCurentInclusive == null)
            {
                return string.Format("<{0}", binRange.UpperBoundUppperFromLowerCurrentExclusive);
            }

            if (binRange.UpperBoundUppperFromLowerCurrentExclusive == null)
            {
                return string.Format(">{0}", binRange.LowerBoundFromHigherCurentInclusive);
            }

            return string.Format("{0} - {1}", binRange.LowerBoundFromHigherCurentInclusive, binRange.UpperBoundUppperFromLowerCurrentExclusive);
        }
    }
}
