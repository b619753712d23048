using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureDiagnostics
{
    /// <summary>
    /// This class has methods for reading Diagnostics in the Led Driver
    /// </summary>
    public class DiagnosticsLedScriptV1 : DiagnosticsScript
    {

        #region - Constants

        /// <summary>
        /// Every address below is an offset inside this one memory bank, and every read in this
        /// class goes to it. Addresses are byte offsets, so a two-byte field at 24 takes 24 and 25
        /// and the next field starts at 26.
        /// </summary>
        private const UInt16 DIAGNOSTICS_MB = 53005;

        /// <summary>Driver/Module System Starts address in Memory Bank</summary>
        private const byte SYSTEM_STARTS_ADDR = 4;
        /// <summary>Driver/Module System On Time address in Memory Bank</summary>
        private const byte SYSTEM_ON_TIME_ADDR = 6;
        /// <summary>Driver/Module Lamp On Time address in Memory Bank</summary>
        private const byte LAMP_ON_TIME_ADDR = 10;
        /// <summary>Driver/Module Abs Temp Driver Max address in Memory Bank</summary>
        private const byte ABS_TEMP_DRIVER_MAX_ADDR = 14;
        /// <summary>Driver/Module Abs Temp Driver Min address in Memory Bank</summary>
        private const byte ABS_TEMP_DRIVER_MIN_ADDR = 16;
        /// <summary>Driver/Module Abs Temp Module Max address in Memory Bank</summary>
        private const byte ABS_TEMP_MODULE_MAX_ADDR = 18;
        /// <summary>Driver/Module Abs Temp Module Min address in Memory Bank</summary>
        private const byte ABS_TEMP_MODULE_MIN_ADDR = 20;
        /// <summary>Driver/Module Overvoltage Count address in Memory Bank</summary>
        private const byte OVERVOLTAGE_COUNT_ADDR = 22;
        /// <summary>Driver/Module Lamp Voltage address in Memory Bank</summary>
        private const byte LED_VOLTAGE_ADDR = 24;
        /// <summary>Driver/Module Lamp Current address in Memory Bank</summary>
        private const byte LED_CURRENT_ADDR = 26;
        /// <summary>Driver/Module Driver Temperature address in Memory Bank</summary>
        private const byte DRIVER_TEMPERATURE_ADDR = 28;
        /// <summary>Driver/Module Module Temperature address in Memory Bank</summary>
        private const byte MODULE_TEMPERATURE_ADDR = 30;
        /// <summary>Driver/Module Module DimLevel address in Memory Bank</summary>
        private const byte MODULE_DIMLEVEL_ADDR = 32;
        /// <summary> Driver/Module Driver Status address in Memory Bank</summary>
        private const byte DIAGNOSTIC_STATUS_ADDR = 33;
        /// <summary>Driver/Module Start up Driver temp histogram bins address in Memory Bank</summary>
        private const byte HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR = 35;
        /// <summary>Driver/Module Steady state Module temp histogram bins address in Memory Bank</summary>
        private const byte HISTOGRAM_MODULE_TEMP_STEADY_STATE_BINS_ADDR = 59;
        /// <summary>Driver/Module Steady state Driver temp histogram bins address in Memory Bank</summary>
        private const byte HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR = 71;
        /// <summary>Driver/Module Led Current histogram bins address in Memory Bank</summary>
        private const byte HISTOGRAM_LED_CURRENT_BINS_ADDR = 83;
        /// <summary>Driver/Module Led Voltage histogram bins address in Memory Bank</summary>
        private const byte HISTOGRAM_LED_VOLTAGE_BINS_ADDR = 107;
        /// <summary>Driver/Module Mains Voltage histogram bins address in Memory Bank</summary>
        private const byte HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR = 123;
        /// <summary>Default NTC beta value used when the led module has none</summary>
        private const int BETA_VALUE = 3700;
        /// <summary>Default NTC resistance value used when the led module has none</summary>
        private const int RESISTANCE_VALUE = 15000;

        #endregion

        #region - private fields

        /// <summary>LedDriver - NTC beta value for driver board</summary>
        private readonly int? _driverBeta;
        /// <summary>LedDriver - NTC resistance value for driver board</summary>
        private readonly int? _driverResistance;

        #endregion

        #region - Constructors

        /// <summary>
        /// Initialises a new instance of the DiagnosticsLedScriptV1 class.
        /// </summary>
        /// <param name="commManager">Communication manager to use when sending or receiving data from messages</param>
        /// <param name="driverBeta">LedDriver - NTC beta value for driver board</param>
        /// <param name="driverResistance">LedDriver - NTC resistance value for driver board</param>
        /// <param name="cancellationToken">Cancellation token to cancel long running calls</param>
        public DiagnosticsLedScriptV1(ICommunicationManager commManager, int? driverBeta, int? driverResistance, CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {
            // Save parameters used to derive temperature values
            _driverBeta = driverBeta;
            // Both values may be null. They are passed unchanged to the driver temperature
            // conversions and the driver histogram tables. The module sensor uses LedModuleBeta
            // and LedModuleR instead.
            _driverResistance = driverResistance;
        }
        #endregion



        #region - public methods
        /// <summary>
        /// Returns a list of the memory banks used by this script version. This implementation is used to define batching of multiple read requests.
        /// </summary>
        /// <returns>A list of memory bank ids used in this script version.)</returns>
        public override List<ushort> UsedMemoryBanks()
        {
            // The summary says this list drives batching of read requests. Any read added from
            // another bank has to be listed here as well.
            return new List<UInt16> { DIAGNOSTICS_MB };
        }
        #endregion

        #region - protected method overrides

        /// <summary>
        /// This method reads all of the driver diagnostic values from the device. This includes:
        /// - Display Name
        /// - Driver/Module Software Version
        /// - Driver/Module Driver Beta
        /// - Driver/Module Led Module Beta
        /// - Driver/Module System Starts
        /// - Driver/Module System On Time
        /// - Driver/Module Lamp On Time
        /// - Driver/Module Abs Temp Driver Max
        /// - Driver/Module Abs Temp Driver Min
        /// - Driver/Module Abs Temp Module Max
        /// - Driver/Module Abs Temp Module Min
        /// - Driver/Module Overvoltage Count
        /// - Driver/Module Lamp Voltage
        /// - Driver/Module Lamp Current
        /// - Driver/Module Driver Temperature
        /// - Driver/Module Module Temperature
        /// - Driver/Module Module DimLevel
        /// - Driver/Module Histogram Driver temperature Start-up
        /// - Driver/Module	Histogram Module temperature Steady state
        /// - Driver/Module	Histogram Driver temperature Steady state
        /// - Driver/Module Histogram Lamp Current
        /// - Driver/Module Histogram Lamp Voltage
        /// - Driver/Module	Histogram Mains voltage
        /// - Driver/Module	Driver Status[0] Short circuit
        /// - Driver/Module	Driver Status[1] Open Circuit
        /// - Driver/Module	Driver Status[2] Module NTC Missing
        /// - Driver/Module	Driver Status[3] Module light reduction active
        /// - Driver/Module	Driver Status[4] Module temperature too high
        /// - Driver/Module	Driver Status[5] Mains too high
        /// - Driver/Module	Driver Status[6] Mains too low
        /// - Driver/Module	Driver Status[7] Fade up upon start active
        /// </summary>
        /// <param name="node">Network node that the information is requested from</param>
        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            // The order of these actions is the order they are queued in. ReadNtcCharaceristics
            // comes before the reads whose handlers convert module temperatures with LedModuleBeta
            // and LedModuleR.
            List<Action> commands = new List<Action>()
            {
                () =>
                {
                    ReadDeviceProperties(node);
                },
                () =>
                {
                    ReadNtcCharaceristics(node);
                },

                () =>
                {
                    ReadSingleValues(node);
                },

                () =>
                {
                    ReadTimeValues(node);
                },

                () =>
                {
                    ReadBitValues(node);
                },

                () =>
                {
                    ReadHistogramValues(node);                 
                },
            };

            // The action list, the feature values and the reading status are handed over together
            // for this node. The reads themselves are started by these queued actions, not here.
            QueueActions(commands, FeatureSet.DiagnosticsLed.Values, ReadWriteStatus.ReadingDiagnostics, node);
        }

        #endregion

        #region - private methods

        /// <summary>
        /// Reads the single value diagnostics from the driver.
        /// 
        /// </summary>
        /// <param name="node">Module to read from</param>
        protected void ReadSingleValues(NetworkNode node)
        {
            /*
             * - Driver/Module System Starts
             * - Driver/Module Abs Temp Driver Max
             * - Driver/Module Abs Temp Module Min
             * - Driver/Module Abs Temp Driver Min
             * - Driver/Module Abs Temp Module Max
             * - Driver/Module Overvoltage Count
             * - Driver/Module Lamp Voltage
             * - Driver/Module Lamp Current
             * - Driver/Module Driver Temperature
             * - Driver/Module Module Temperature
             * - Driver/Module Module DimLevel
             * 
             */
            ReadMemoryBank(DIAGNOSTICS_MB, LED_VOLTAGE_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            // The dim level is the only single value read as one byte. It sits at 32, just below
            // the status word at 33. Its handler uses only Data[0].
            ReadMemoryBank(DIAGNOSTICS_MB, MODULE_DIMLEVEL_ADDR, SIZE_BYTE, HandleSingleValuesData, node);
            // The call order here does not pick the handler branch. HandleSingleValuesData selects
            // each value by message.Addr, so a read to an address without a case adds nothing.
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_MODULE_MIN_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_MODULE_MAX_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, OVERVOLTAGE_COUNT_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_DRIVER_MAX_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_DRIVER_MIN_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, LED_CURRENT_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, DRIVER_TEMPERATURE_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            // System starts is a 16-bit count at offsets 4 and 5. System on time starts at 6 and
            // is read as a 32-bit value in ReadTimeValues.
            ReadMemoryBank(DIAGNOSTICS_MB, SYSTEM_STARTS_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, MODULE_TEMPERATURE_ADDR, SIZE_SHORT_BYTES, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads the 'TimeDiagnostics' diagnostic values of driver and the module.
        /// These include :
        /// - Driver/Module System On Time
        /// - Driver/Module Lamp On Time
        /// </summary>
        /// <param name="node">Module to read from</param>
        protected void ReadTimeValues(NetworkNode node)
        {
            // Each time field is four bytes. System on time takes offsets 6 to 9 and lamp on time
            // takes 10 to 13, which ends just before the driver maximum temperature at 14.
            ReadMemoryBank(DIAGNOSTICS_MB, SYSTEM_ON_TIME_ADDR, SIZE_INT, HandleTimeValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, LAMP_ON_TIME_ADDR, SIZE_INT, HandleTimeValuesData, node);
        }

        /// <summary>
        /// Reads the 'bit' diagnostic values of driver.
        /// These include :
        /// - Driver/Module	Driver Status[0] - Short circuit
        /// - Driver/Module	Driver Status[1] - Open Circuit
        /// - Driver/Module	Driver Status[2] - Module NTC Missing
        /// - Driver/Module	Driver Status[3] - Module light reduction active
        /// - Driver/Module	Driver Status[4] - Module temperature too high
        /// - Driver/Module	Driver Status[5] - Mains too high
        /// - Driver/Module	Driver Status[6] - Mains too low
        /// - Driver/Module	Driver Status[7] - Fade up upon start active
        /// </summary>
        /// <param name="node">Module to read from</param>
        protected void ReadBitValues(NetworkNode node)
        {
            // Two bytes are read from 33 and 34. The handler decodes only the second byte,
            // Data[1], into the eight status flags. The first histogram starts at 35, right after
            // this word.
            ReadMemoryBank(DIAGNOSTICS_MB, DIAGNOSTIC_STATUS_ADDR, SIZE_SHORT_BYTES, HandleBitValuesData, node);
        }

        /// <summary>
        /// Reads the histogram values of driver and the module
        /// These include :
        /// - Driver/Module-Histogram Driver temperature Start-up
        /// - Driver/Module	Histogram Module temperature Steady state
        /// - Driver/Module	Histogram Driver temperature Steady state
        /// - Driver/Module	Histogram Lamp Current
        /// - Driver/Module	Histogram Lamp Voltage
        /// - Driver/Module	Histogram Mains voltage        
        /// </summary>
        /// <param name="node">Module to read from</param>
        protected void ReadHistogramValues(NetworkNode node)
        {
            // The histogram blocks are contiguous. Driver start-up takes 35 to 58 (24 bytes),
            // module steady state 59 to 70 (12), driver steady state 71 to 82 (12), LED current 83
            // to 106 (24), LED voltage 107 to 122 (16) and mains 123 to 146 (24). Changing a
            // length moves where the next block should begin.
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_LED_VOLTAGE_BINS_ADDR, 16, HandleHistogramLedVoltage, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_LED_CURRENT_BINS_ADDR, 24, HandleHistogramLedCurrent, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR, 24, HandleHistogramDriverTempStartUp, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_MODULE_TEMP_STEADY_STATE_BINS_ADDR, 12, HandleHistogramModuleTempSteadyState, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR, 12, HandleHistogramDriverTempSteadyState, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR, 24, HandleHistogramMainVoltage, node);
        }

        /// <summary>
        /// Handles the data from the 'TimeDiagnostics' diagnostics values read from the driver/module and 
        /// adds that data to the TimeDiagnosticsValues output.
        /// 
        /// </summary>
        /// <param name="message"></param>
        protected void HandleTimeValuesData(CommunicationMessage message)
        {
            // Both blocks are plain ifs, not else-if, because each message carries exactly one
            // address. A message for any other address adds nothing to the list.
            uint timeVal;

            //  - Driver/Module System On Time
            if (message.Addr == SYSTEM_ON_TIME_ADDR)
            {
                // Calculate 32bit variable
                timeVal = (((uint)(message.Data[0]) << 24) | ((uint)(message.Data[1]) << 16) | ((uint)(message.Data[2]) << 8) | message.Data[3]);
                // Insert data into TimeDiagnosticsValues list
                TimeDiagnosticsValues.Add(new TimeDiagnosticsValue() { DisplayName = DiagnosticsTextResource.SystemOnTime, DisplayUnit = DiagnosticsTextResource.Unit.Time, DriverValue = timeVal });
            }
            //  - Driver/Module Lamp On Time
            if (message.Addr == LAMP_ON_TIME_ADDR)
            {
                // Calculate 32bit variable
                timeVal = (((uint)(message.Data[0]) << 24) | ((uint)(message.Data[1]) << 16) | ((uint)(message.Data[2]) << 8) | message.Data[3]);
                // Insert data into TimeDiagnosticsValues list
                TimeDiagnosticsValues.Add(new TimeDiagnosticsValue() { DisplayName = DiagnosticsTextResource.ModuleOnTime, DisplayUnit = DiagnosticsTextResource.Unit.Time, DriverValue = timeVal });
            }
        }

        /// <summary>
        /// Handles the data from the 'Single' diagnostics values read from the driver/module and 
        /// adds that data to the SingleDiagnosticsValues output.
        /// 
        /// - Driver/Module System Starts
        /// - Driver/Module Abs Temp Driver Max
        /// - Driver/Module Abs Temp Module Min
        /// - Driver/Module Abs Temp Driver Min
        /// - Driver/Module Abs Temp Module Max
        /// - Driver/Module Overvoltage Count
        /// - Driver/Module Lamp Voltage
        /// - Driver/Module Lamp Current
        /// - Driver/Module Driver Temperature
        /// - Driver/Module Module Temperature
        /// - Driver/Module Module DimLevel
        /// 
        /// </summary>
        /// <param name="message"></param>
        protected void HandleSingleValuesData(CommunicationMessage message)
        {
            // Each two-byte value is assembled big-endian. For example, 0x01 0x2C gives 300. The
            // result always lies between 0 and 65535, so an int holds it without sign problems.
            int combinedVal;
            // The switch uses the address echoed back in the message, not the order in which the
            // reads were issued.
            switch (message.Addr)
            {
                case SYSTEM_STARTS_ADDR:
                    // Calculate 16bit variable
                    combinedVal = (message.Data[0] << 8) | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.SystemStarts, DriverValue = combinedVal });
                    break;
                //Two NTC sensors on LED driver - Driver and module
                //NTC sensor on driver
                case ABS_TEMP_DRIVER_MAX_ADDR:  
                    // Calculate 16bit variable
                    combinedVal = (message.Data[0] << 8) | message.Data[1];
                    // Calculate drivers temperature 
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.MaximumRecordedDriverTemperature, DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius, DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(combinedVal, _driverBeta, _driverResistance) });
                    break;
                case ABS_TEMP_DRIVER_MIN_ADDR:
                    // Calculate 16bit variable
                    combinedVal = (message.Data[0] << 8) | message.Data[1];
                    // Calculate drivers temperature 
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.MinimumRecordedDriverTemperature, DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius, DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(combinedVal, _driverBeta, _driverResistance) });
                    break;
                //NTC sensor on module
                case ABS_TEMP_MODULE_MAX_ADDR:
                    // Calculate 16bit variable
                    combinedVal = (message.Data[0] << 8) | message.Data[1];
                    // Calculate module temperature 
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.MaximumRecordedLedModuleTemperature, DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius, DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(combinedVal, LedModuleBeta, LedModuleR) }); 
                    break;
                case ABS_TEMP_MODULE_MIN_ADDR:
                    // Calculate 16bit variable
                    combinedVal = (message.Data[0] << 8) | message.Data[1];
                    // Calculate module temperature 
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.MinimumRecordedLedModuleTemperature, DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius, DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(combinedVal, LedModuleBeta, LedModuleR) }); 
                    break;
                case OVERVOLTAGE_COUNT_ADDR:
                    // Overvoltage count, LED voltage and LED current are stored as raw 16-bit
                    // readings with no scaling. For example, 0x00 0x64 is stored as 100 in the
                    // shown unit.
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.MainsOvervoltageCount, DriverValue = (message.Data[0] << 8) | message.Data[1] });
                    break;
                case LED_VOLTAGE_ADDR:
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.LedModuleVoltage, DisplayUnit = DiagnosticsTextResource.Unit.Volts, DriverValue = (message.Data[0] << 8) | message.Data[1] });
                    break;
                case LED_CURRENT_ADDR:
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.LedModuleCurrent, DisplayUnit = DiagnosticsTextResource.Unit.MilliAmps, DriverValue = (message.Data[0] << 8) | message.Data[1] });
                    break;
                case DRIVER_TEMPERATURE_ADDR:
                    // Calculate 16bit variable
                    combinedVal = (message.Data[0] << 8) | message.Data[1];
                    // Calculate drivers temperature
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.DriverTemperature, DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius, DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(combinedVal, _driverBeta, _driverResistance) });
                    break;
                case MODULE_TEMPERATURE_ADDR:
                    // Calculate 16bit variable
                    combinedVal = (message.Data[0] << 8) | message.Data[1];
                    // Calculate module temperature
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.LedModuleTemperature, DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius, DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(combinedVal, LedModuleBeta, LedModuleR) });
                    break;
                case MODULE_DIMLEVEL_ADDR:
                    // Only the first byte is used, because the read for this address is a single
                    // byte. The value is stored unscaled under the percent unit.
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue() { DisplayName = DiagnosticsTextResource.LedModuleDimLevel, DisplayUnit = DiagnosticsTextResource.Unit.Percent, DriverValue = message.Data[0] });
                    break;
            }
        }
        /// <summary>
        /// Handles the data from the 'Bit' diagnostics values read from the driver/module and 
        /// adds that data to the BitDiagnosticsValues output.
        /// </summary>
        /// <param name="message"></param>
        protected void HandleBitValuesData(CommunicationMessage message)
        {
            // This is the second byte of the two read at offset 33, so the flags come from offset
            // 34.
            byte dataByte = message.Data[1];

            // Convert byte to bit array
            BitArray bitValues = new BitArray(new byte[] { dataByte });

            //  - Driver/Module	Driver Status[0] - Short circuit
            //  - Driver/Module Driver Status[1] - Open circuit error
            //  - Driver/Module	Driver Status[2] - Module NTC Missing
            //  - Driver/Module	Driver Status[3] - Module light reduction active
            //  - Driver/Module	Driver Status[4] - Module temperature too high
            //  - Driver/Module	Driver Status[5] - Mains too high
            //  - Driver/Module	Driver Status[6] - Mains too low
            //  - Driver/Module	Driver Status[7] - Fade up upon start active
            BitDiagnosticsValues.Add(new BitDiagnosticsValue() { DisplayName = DiagnosticsTextResource.ShortCircuit, DriverValue = bitValues[0] });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue() { DisplayName = DiagnosticsTextResource.OpenCircuit, DriverValue = bitValues[1] });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue() { DisplayName = DiagnosticsTextResource.ModuleNtcMissing, DriverValue = bitValues[2] });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue() { DisplayName = DiagnosticsTextResource.ModuleLightReductionActive, DriverValue = bitValues[3] });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue() { DisplayName = DiagnosticsTextResource.ModuleTemperatureTooHigh, DriverValue = bitValues[4] });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue() { DisplayName = DiagnosticsTextResource.MainsTooHigh, DriverValue = bitValues[5] });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue() { DisplayName = DiagnosticsTextResource.MainsTooLow, DriverValue = bitValues[6] });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue() { DisplayName = DiagnosticsTextResource.StartFadeUpActive, DriverValue = bitValues[7] });

        }

        /// <summary>
        /// Handles the data from the 'Histogram Driver temperature - Start-up' diagnostics values read from the driver/module and 
        /// adds that data to the ListDiagnosticsValues output.
        /// </summary>
        protected void HandleHistogramDriverTempStartUp(CommunicationMessage message)
        {
            // - Driver/Module Histogram Driver temperature Start-up
            // Create the default list of HistogramBinRange
            List<HistogramBinRange> viewDefaultTable = DiagnosticsUtility.GetDeviceDefaultHistogramBinRange(DiagnosticsUtility.GetDeviceHistogramBinRange(), _driverBeta, _driverResistance);

            ListDiagnosticsValue value = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.StartupDriverTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 4, viewDefaultTable)
            };
            ListDiagnosticsValues.Add(value);
        }

        /// <summary>
        /// Handles the data from the 'Histogram Module temperature - Steady State' diagnostics values read from the driver/module and 
        /// adds that data to the ListDiagnosticsValues output.
        /// </summary>
        protected void HandleHistogramModuleTempSteadyState(CommunicationMessage message)
        {
            // - Driver/Module Histogram Module temperature Steady state
            // Use the default NTC values when the led module has none
            int? moduleBeta = LedModuleBeta == 0 ? BETA_VALUE : LedModuleBeta;
            int? moduleResistance = LedModuleR == 0 ? RESISTANCE_VALUE : LedModuleR;
            // Create the default list of HistogramBinRange
            List<HistogramBinRange> viewDefaultTable = DiagnosticsUtility.GetDeviceDefaultHistogramBinRange(DiagnosticsUtility.GetDeviceModuleHistogramBinRange(), moduleBeta, moduleResistance);

            ListDiagnosticsValue value = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.SteadyStateLedModuleTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 2, viewDefaultTable)
            };
            ListDiagnosticsValues.Add(value);
        }

        /// <summary>
        /// Handles the data from the 'Histogram Driver temperarure - Steady State' diagnostics values read from the driver/module and 
        /// adds that data to the ListDiagnosticsValues output.
        /// </summary>
        protected void HandleHistogramDriverTempSteadyState(CommunicationMessage message)
        {
            // - Driver/Module Histogram Driver temperature Steady state
            // Create the default list of HistogramBinRange
            List<HistogramBinRange> viewDefaultTable = DiagnosticsUtility.GetDeviceDefaultHistogramBinRange(DiagnosticsUtility.GetDeviceDriverHistogramBinRange(), _driverBeta, _driverResistance);

            ListDiagnosticsValue value = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.SteadyStateDriverTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 2, viewDefaultTable)
            };
            ListDiagnosticsValues.Add(value);
        }

        /// <summary>
        /// Handles the data from the 'Histogram Led module Current' diagnostics values read from the driver/module and 
        /// adds that data to the ListDiagnosticsValues output.
        /// </summary>
        protected void HandleHistogramLedCurrent(CommunicationMessage message)
        {
            // - Driver/Module Histogram Led Current
            // Create the default list of HistogramBinRange
            List<HistogramBinRange> viewDefaultTable = DiagnosticsUtility.GetDeviceLedCurrentHistogramBinRange(MaxCurrent);

            ListDiagnosticsValue value = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.LedModuleCurrentHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.MilliAmps,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 4, viewDefaultTable)
            };
            ListDiagnosticsValues.Add(value);
        }

        /// <summary>
        /// Handles the data from the 'Histogram Led module Voltage' diagnostics values read from the driver/module and 
        /// adds that data to the ListDiagnosticsValues output.
        /// </summary>
        protected void HandleHistogramLedVoltage(CommunicationMessage message)
        {
            // - Driver/Module Histogram Led Voltage
            // Create the default list of HistogramBinRange
            List<HistogramBinRange> viewDefaultTable = DiagnosticsUtility.GetDeviceLedVoltageHistogramBinRange(MaxVoltage);

            ListDiagnosticsValue value = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.LampVoltageHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                ListItems = GetListItemsFromDriverData(message.Data, 4, 4, viewDefaultTable)
            };
            ListDiagnosticsValues.Add(value);
        }

        /// <summary>
        /// Handles the data from the 'Histogram Mains Voltage' diagnostics values read from the driver/module and 
        /// adds that data to the ListDiagnosticsValues output.
        /// </summary>
        protected void HandleHistogramMainVoltage(CommunicationMessage message)
        {
            // - Driver/Module	Histogram Mains voltage
            // Create the default list of HistogramBinRange
            List<HistogramBinRange> viewDefaultTable = DiagnosticsUtility.GetDeviceMainsHistogramBinRange();

            ListDiagnosticsValue value = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.MainsVoltageHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 4, viewDefaultTable)
            };
            ListDiagnosticsValues.Add(value);
        }
        #endregion
    }
}
