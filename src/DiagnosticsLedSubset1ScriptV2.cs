/*
 * Extends the V1 LED diagnostics for a bank layout where the driver temperatures are one byte each
 * and the later values sit at lower addresses. It also adds a lamp on-cycles count at 0x16. V1's
 * ReadSingleValues calls the virtual reads overridden here, so the read order is unchanged, but
 * the reads go to these addresses. Replies are decoded by this class's switch first. Only
 * unmatched addresses, in practice system starts at 0x04, reach V1's handler.
 */
using CommLayer;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset1ScriptV2 : DiagnosticsLedSubset1ScriptV1
    {
        /// <summary>
        /// These private constants hide V1's rather than replace them. V1's own methods keep using
        /// V1's addresses, and only the members of this class use these.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0x2600;

        private const byte ABS_TEMP_DRIVER_MAX_ADDR = 0x0E;
        private const byte ABS_TEMP_DRIVER_MIN_ADDR = 0x0F;
        private const byte ABS_TEMP_MODULE_MAX_ADDR = 0x10;
        private const byte ABS_TEMP_MODULE_MIN_ADDR = 0x12;
        private const byte OVERVOLTAGE_COUNT_ADDR = 0x14;
        private const byte LAMP_ON_CYCLES_ADDR = 0x16;

        /// <summary>
        /// The offset 0x37 (55) is subtracted from a one-byte driver reading, so raw values 0 to
        /// 255 map to -55 to 200 °C.
        /// </summary>
        private const int DRIVER_TEMPERATURE_CALCULATION = 0x37;

        public DiagnosticsLedSubset1ScriptV2(ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken = null)
            : base(commManager, beta, resistance, cancellationToken)
        {

        }

        /// <summary>
        /// Reads single diagnostics.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected override void ReadSingleValues(NetworkNode node)
        {
            // The base sequence runs first, dispatching to the overrides below, and the lamp
            // on-cycles read is issued after the six base reads.
            base.ReadSingleValues(node);
            ReadLampOnCycles(node);
        }

        /// <summary>
        /// Reads driver max temperature.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected override void ReadDriverMaxTemperature(NetworkNode node)
        {
            // The handler uses only Data[0] of this reply.
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_DRIVER_MAX_ADDR, (byte)HandlerDataSize.SHORT, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads driver min temperature.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected override void ReadDriverMinTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_DRIVER_MIN_ADDR, (byte)HandlerDataSize.SHORT, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads module max temperature.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected override void ReadModuleMaxTemperature(NetworkNode node)
        {
            // The reply goes to the handler case for 0x10, which delegates to V1's module-maximum
            // conversion.
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_MODULE_MAX_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads module min temperature.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected override void ReadModuleMinTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_MODULE_MIN_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads overvoltage count.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected override void ReadOvervoltageCount(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, OVERVOLTAGE_COUNT_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads lamp on cycles count.
        /// </summary>
        /// <param name="node">The network node.</param>
        protected virtual void ReadLampOnCycles(NetworkNode node)
        {
            // The reply carries at least two bytes; the LAMP_ON_CYCLES_ADDR case combines Data[0]
            // and Data[1].
            ReadMemoryBank(DIAGNOSTICS_MB, LAMP_ON_CYCLES_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        protected override void HandleSingleValuesData(CommLayerInterface.CommunicationMessage message)
        {
            // This switch is checked before V1's, so an address that both classes use gets this
            // class's meaning. For example, 0x16 is decoded as lamp on-cycles here, not as an
            // overvoltage count.
            switch (message.Addr)
            {
                case ABS_TEMP_DRIVER_MAX_ADDR:
                    // Driver maximum recorded temperature
                    var driverMaximumRecordedRawValue = message.Data[0];

                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.MaximumRecordedDriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = driverMaximumRecordedRawValue - DRIVER_TEMPERATURE_CALCULATION
                    });
                    break;

                case ABS_TEMP_DRIVER_MIN_ADDR:
                    // Driver minimum recorded temperature
                    var driverMinimumRecordedRawValue = message.Data[0];

                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.MinimumRecordedDriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = driverMinimumRecordedRawValue - DRIVER_TEMPERATURE_CALCULATION
                    });
                    break;

                case ABS_TEMP_MODULE_MAX_ADDR:
                    HandleSingleValuesDataModuleMaxTemperature(message);
                    break;

                case ABS_TEMP_MODULE_MIN_ADDR:
                    HandleSingleValuesDataModuleMinTemperature(message);
                    break;

                // Two-byte big-endian count, read from 0x14 in this layout.
                case OVERVOLTAGE_COUNT_ADDR:
                    // Overvoltage count
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.MainsOvervoltageCount,
                        DriverValue = message.Data[0] << 8 | message.Data[1]
                    });
                    break;

                // Two-byte big-endian count: Data {0x00,0x0A} gives 10 cycles.
                case LAMP_ON_CYCLES_ADDR:
                    // Lamp on cycles count
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.LampOnCyclesCount,
                        DriverValue = message.Data[0] << 8 | message.Data[1]
                    });
                    break;

                // Of the single-value reads this class issues, only system starts at 0x04 reaches
                // this branch.
                default:
                    base.HandleSingleValuesData(message);
                    break;
            }
        }
    }
}
