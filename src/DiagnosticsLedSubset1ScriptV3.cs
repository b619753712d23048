/*
 * Changes the V2 LED diagnostics in two places. A driver temperature byte of 0xFF is reported as a
 * null value, and the lamp on-cycles count is read as four bytes with its halves swapped. The
 * other reads and decodes are inherited. Addresses not matched here fall through to V2's handler,
 * and from there to V1's.
 */
using CommLayer;

using NetworkLayout;

using Utility;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset1ScriptV3 : DiagnosticsLedSubset1ScriptV2
    {
        private const ushort DIAGNOSTICS_MB = 0x2600;

        private const byte ABS_TEMP_DRIVER_MAX_ADDR = 0x0E;
        private const byte ABS_TEMP_DRIVER_MIN_ADDR = 0x0F;
        private const byte LAMP_ON_CYCLES_ADDR = 0x16;

        /// <summary>
        /// Same offset as in V2: the raw byte minus 55 gives °C.
        /// </summary>
        private const int DRIVER_TEMPERATURE_CALCULATION = 0x37;

        public DiagnosticsLedSubset1ScriptV3(ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken = null)
            : base(commManager, beta, resistance, cancellationToken)
        {

        }

        /// <summary>
        /// Reads lamp on cycles count.
        /// </summary>
        /// <param name="node">The network node.</param>
        protected override void ReadLampOnCycles(NetworkNode node)
        {
            // Reads four bytes, and the LAMP_ON_CYCLES_ADDR case combines all four.
            ReadMemoryBank(DIAGNOSTICS_MB, LAMP_ON_CYCLES_ADDR, (byte)HandlerDataSize.QUAD, HandleSingleValuesData, node);
        }

        protected override void HandleSingleValuesData(CommLayerInterface.CommunicationMessage message)
        {
            // This switch is checked first. The module temperatures and the overvoltage count fall
            // through to V2, and system starts falls through on to V1.
            switch (message.Addr)
            {
                case ABS_TEMP_DRIVER_MAX_ADDR:
                    // Driver maximum recorded temperature
                    var driverMaximumRecordedRawValue = message.Data[0];
                    // Raw 0xFF gives a null DriverValue instead of 255 - 55 = 200. Any other byte
                    // gets the V2 offset, so raw 0x46 gives 15.
                    var driverMaximumRecordedCalculated = driverMaximumRecordedRawValue != 0xFF ? (int?)(driverMaximumRecordedRawValue - DRIVER_TEMPERATURE_CALCULATION) : null;

                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.MaximumRecordedDriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = driverMaximumRecordedCalculated
                    });
                    break;

                case ABS_TEMP_DRIVER_MIN_ADDR:
                    // Driver minimum recorded temperature
                    var driverMinimumRecordedRawValue = message.Data[0];
                    // Same rule as the maximum: 0xFF becomes null, and other values have 55
                    // subtracted.
                    var driverMinimumRecordedCalculated = driverMinimumRecordedRawValue != 0xFF ? (int?)(driverMinimumRecordedRawValue - DRIVER_TEMPERATURE_CALCULATION) : null;

                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.MinimumRecordedDriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = driverMinimumRecordedCalculated
                    });
                    break;

                case LAMP_ON_CYCLES_ADDR:
                    // Lamp on cycles count
                    var lampCyclesValue = (message.Data[2] << 24) | 
                                            (message.Data[3] << 16) | 
                                            (message.Data[0] << 8) | 
                                            (message.Data[1]);
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.LampOnCyclesCount,
                        DriverValue = lampCyclesValue
                    });
                    break;

                // Unmatched addresses go to V2's override, not directly to V1's handler.
                default:
                    base.HandleSingleValuesData(message);
                    break;
            }
        }
    }
}
