/*
 * Reads six histograms from memory bank 0x2800 of an LED driver and turns each one into a list
 * value for display. ReadSpecificDiagnostics queues three reads for the node. The histogram read
 * first sets _isOutdoor from the device type and then issues six memory-bank reads, each naming
 * the handler that receives its bytes. Every handler picks a set of bin ranges, splits the
 * returned bytes into bins with GetListItemsFromDriverData and appends the result to
 * ListDiagnosticsValues. The temperature handlers depend on _isOutdoor having been set by that
 * same histogram read before their callbacks run.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset3ScriptV1 : DiagnosticsScript
    {
        /// <summary>
        /// This is the only memory bank the script uses: UsedMemoryBanks reports it, and every
        /// histogram read targets it.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0x2800;
        
        /// <summary>
        /// Each histogram region starts where the previous one ends: 0x04 plus 24 bytes gives 0x1C,
        /// 0x1C plus 12 gives 0x28, and the last region, at 0x5C, ends at 0x74.
        /// </summary>
        private const byte HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR = 0x04;
        private const byte HISTOGRAM_MODULE_TEMP_STEADY_STATE_BINS_ADDR = 0x1C;
        private const byte HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR = 0x28;
        private const byte HISTOGRAM_LED_CURRENT_BINS_ADDR = 0x34;
        private const byte HISTOGRAM_LED_VOLTAGE_BINS_ADDR = 0x4C;
        private const byte HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR = 0x5C;

        /// <summary>
        /// Each byte length equals bin count times bin size: 6 × 4 = 24, 6 × 2 = 12 and 4 × 4 = 16,
        /// matching the counts and sizes passed to GetListItemsFromDriverData below.
        /// </summary>
        private const byte HISTOGRAM_LONG_BINS_LENGTH = 24;
        private const byte HISTOGRAM_SHORT_BINS_LENGTH = 12;
        private const byte HISTOGRAM_LED_VOLTAGE_BINS_LENGTH = 16;

        private const int SIX_BINS_COUNT = 6;
        private const int FOUR_BINS_COUNT = 4;
        private const int LONG_BIN_SIZE = 4;
        private const int SHORT_BIN_SIZE = 2;

        /// <summary>
        /// Set per device in ReadHistogramValues, and read by the temperature handlers to choose
        /// between the Ip1 and indoor bin ranges.
        /// </summary>
        private bool _isOutdoor;
        
        #region Constructors

        public DiagnosticsLedSubset3ScriptV1(ICommunicationManager commManager, CancellationToken cancellationToken = null) : base(commManager, cancellationToken)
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
            // Three reads are listed for the node, with the NTC characteristics ahead of the
            // histograms; the steady-state module temperature handler checks LedModuleBeta and
            // LedModuleR before it adds anything.
            List<Action> deviceDiagnostics = new List<Action>
            {
                () => ReadDeviceProperties(node),
                () => ReadNtcCharaceristics(node),
                () => ReadHistogramValues(node)
            };

            QueueActions(deviceDiagnostics, FeatureSet.DiagnosticsLed.Values, ReadWriteStatus.UploadParameter, node);
        }

        protected void ReadHistogramValues(NetworkNode node)
        {
            DeviceNode deviceNode = node as DeviceNode;
            // A node that is not a DeviceNode gets no histogram reads, and _isOutdoor keeps its
            // previous value.
            if (deviceNode != null)
            {
                // Must be set before the reads below, because their handlers select ranges from
                // it.
                _isOutdoor = DiagnosticsUtility.IsIPDevice(deviceNode.DeviceType, deviceNode.FamilyType);
            
                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR, HISTOGRAM_LONG_BINS_LENGTH, HandleHistogramDriverTempStartUp, node);
                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_MODULE_TEMP_STEADY_STATE_BINS_ADDR, HISTOGRAM_SHORT_BINS_LENGTH, HandleHistogramModuleTempSteadyState, node);
                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR, HISTOGRAM_SHORT_BINS_LENGTH, HandleHistogramDriverTempSteadyState, node);
                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_LED_CURRENT_BINS_ADDR, HISTOGRAM_LONG_BINS_LENGTH, HandleHistogramLedCurrent, node);
                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_LED_VOLTAGE_BINS_ADDR, HISTOGRAM_LED_VOLTAGE_BINS_LENGTH, HandleHistogramLedVoltage, node);
                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR, HISTOGRAM_LONG_BINS_LENGTH, HandleHistogramMainVoltage, node);
            }
        }

        protected void HandleHistogramDriverTempStartUp(CommunicationMessage message)
        {
            // Startup driver temperature uses 6 bins of 4 bytes each; the range set follows
            // IsIPDevice for the device most recently read.
            List<HistogramBinRange> ranges = _isOutdoor ? DiagnosticsUtility.GetIp1DriverTempBinRanges() : DiagnosticsUtility.GetIndoorDriverTempBinRanges();
            ListDiagnosticsValue dataSet = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.StartupDriverTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, SIX_BINS_COUNT, LONG_BIN_SIZE, ranges)
            };
            ListDiagnosticsValues.Add(dataSet);
        }

        protected void HandleHistogramModuleTempSteadyState(CommunicationMessage message)
        {
            List<HistogramBinRange> ranges = _isOutdoor ? DiagnosticsUtility.GetIp1ModuleTempBinRanges() : DiagnosticsUtility.GetIndoorModuleTempBinRanges();
            // The module temperature histogram is reported only when both values are positive;
            // otherwise the read bytes are dropped and no list value is added.
            if (LedModuleBeta > 0 && LedModuleR > 0)
            {
                ListDiagnosticsValue dataSet = new ListDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.SteadyStateLedModuleTemperatureHistogram,
                    DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                    ListItems = GetListItemsFromDriverData(message.Data, SIX_BINS_COUNT, SHORT_BIN_SIZE, ranges)
                };
                ListDiagnosticsValues.Add(dataSet);
            }
        }

        protected void HandleHistogramDriverTempSteadyState(CommunicationMessage message)
        {
            List<HistogramBinRange> ranges = _isOutdoor ? DiagnosticsUtility.GetIp1DriverTempSteadyStateBinRanges() : DiagnosticsUtility.GetIndoorDriverTempSteadyStateBinRanges();
            ListDiagnosticsValue dataSet = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.SteadyStateDriverTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, SIX_BINS_COUNT, SHORT_BIN_SIZE, ranges)
            };
            ListDiagnosticsValues.Add(dataSet);
        }

        protected void HandleHistogramLedCurrent(CommunicationMessage message)
        {
            // The bin ranges are derived from MaxCurrent, so the labels of the current histogram
            // follow that value as it stands when the callback runs.
            List<HistogramBinRange> ranges = DiagnosticsUtility.GetDeviceLedCurrentHistogramBinRange(MaxCurrent);
            ListDiagnosticsValue dataSet = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.LedModuleCurrentHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.MilliAmps,
                ListItems = GetListItemsFromDriverData(message.Data, SIX_BINS_COUNT, LONG_BIN_SIZE, ranges)
            };
            ListDiagnosticsValues.Add(dataSet);
        }
        
        protected void HandleHistogramLedVoltage(CommunicationMessage message)
        {
            // The LED voltage histogram has only four 4-byte bins, matching its 16-byte read, and
            // its ranges are derived from MaxVoltage.
            List<HistogramBinRange> ranges = DiagnosticsUtility.GetDeviceLedVoltageHistogramBinRange(MaxVoltage);
            ListDiagnosticsValue dataSet = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.LampVoltageHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                ListItems = GetListItemsFromDriverData(message.Data, FOUR_BINS_COUNT, LONG_BIN_SIZE, ranges)
            };
            ListDiagnosticsValues.Add(dataSet);
        }
        
        protected void HandleHistogramMainVoltage(CommunicationMessage message)
        {
            // Mains voltage ranges take no device parameter, unlike the LED current and voltage
            // histograms.
            List<HistogramBinRange> ranges = DiagnosticsUtility.GetDeviceMainsHistogramBinRange();
            ListDiagnosticsValue dataSet = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.MainsVoltageHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                ListItems = GetListItemsFromDriverData(message.Data, SIX_BINS_COUNT, LONG_BIN_SIZE, ranges)
            };
            ListDiagnosticsValues.Add(dataSet);
        }

        #endregion Protected Methods
    }
}
