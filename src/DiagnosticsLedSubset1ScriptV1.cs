/*
 * Reads a fixed set of LED diagnostics from memory bank 0x2600 of a network node and turns the raw
 * reply bytes into display entries. ReadSpecificDiagnostics queues three actions: the NTC
 * characteristics read, the single-value reads and the time-value reads. Each read goes through
 * ReadMemoryBank with an address, a size and a handler. The handler receives the reply message and
 * picks a decode by message.Addr, then appends the result to SingleDiagnosticsValues or
 * TimeDiagnosticsValues. Most reads and the single-value handler are virtual, so subclasses can
 * change addresses, sizes and decodes while keeping this sequence.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using NetworkLayout;
using Utility;
using static Utility.FeatureSet;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset1ScriptV1 : DiagnosticsScript
    {
        /// <summary>
        /// The only bank UsedMemoryBanks reports, and the bank every ReadMemoryBank call in this
        /// class targets.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0x2600;

        // Single read addresses
        private const byte SYSTEM_STARTS_ADDR = 0x04;
        private const byte SYSTEM_ON_TIME_ADDR = 0x06;
        private const byte LAMP_ON_TIME_ADDR = 0x0A;
        /// <summary>
        /// HandleSingleValuesData matches on these exact constants, so changing an address here
        /// moves both the read and the case that decodes its reply.
        /// </summary>
        private const byte ABS_TEMP_DRIVER_MAX_ADDR = 0x0E;
        private const byte ABS_TEMP_DRIVER_MIN_ADDR = 0x10;
        private const byte ABS_TEMP_MODULE_MAX_ADDR = 0x12;
        private const byte ABS_TEMP_MODULE_MIN_ADDR = 0x14;
        private const byte OVERVOLTAGE_COUNT_ADDR = 0x16;

        /// <summary>
        /// Passed unchanged to TemperatureFromNtcCharaceristics, but only for the two driver
        /// temperatures; module temperatures use LedModuleBeta and LedModuleR instead.
        /// </summary>
        private readonly int? _beta;        // NTC parameter
        private readonly int? _resistance;  // NTC parameter

        /// <summary>
        /// Only stores the NTC parameters; all communication setup is left to the base constructor.
        /// </summary>
        public DiagnosticsLedSubset1ScriptV1(ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {
            _beta = beta;
            _resistance = resistance;
        }

        /// <summary>
        /// Gets the list of memory banks to jump into.
        /// </summary>
        /// <returns>The list of memory banks to jump into.</returns>
        public override List<ushort> UsedMemoryBanks()
        {
            // A one-element list, because every read here stays inside DIAGNOSTICS_MB.
            return new List<ushort> { DIAGNOSTICS_MB };
        }

        /// <summary>
        /// Each action only issues read requests. Decoded values appear only when the handlers
        /// passed to ReadMemoryBank run, so an action that fails adds no entry for its addresses.
        /// </summary>
        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            // The NTC characteristics action is listed first, ahead of the reads whose
            // temperatures are converted with NTC parameters.
            var actions = new List<Action>
            {
                // ---- NTC characteristics ----
                () => ReadNtcCharaceristics(node),

                // ---- Single values ----
                () => ReadSingleValues(node),

                // ---- Time values ----
                () => ReadTimeValues(node),
            };

            // Start reading process
            QueueActions(actions,
                         DiagnosticsLed.Values,
                         CommLayerInterface.ReadWriteStatus.ControlDiagnosticsOutputValues,
                         node);
        }

        /// <summary>
        /// Reads time diagnostics.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected void ReadTimeValues(NetworkNode node)
        {
            // Both time reads share one handler, which tells the two replies apart by message.Addr
            // rather than by call order.
            ReadMemoryBank(DIAGNOSTICS_MB, SYSTEM_ON_TIME_ADDR, (byte)HandlerDataSize.QUAD, HandleTimeValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, LAMP_ON_TIME_ADDR, (byte)HandlerDataSize.QUAD, HandleTimeValuesData, node);
        }

        /// <summary>
        /// Reads single diagnostics.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected virtual void ReadSingleValues(NetworkNode node)
        {
            // Every call except ReadSystemStarts is virtual. A subclass override can retarget a
            // read while this order stays the same, and ReadSystemStarts always reads address
            // 0x04.
            ReadSystemStarts(node);
            ReadDriverMaxTemperature(node);
            ReadDriverMinTemperature(node);
            ReadModuleMaxTemperature(node);
            ReadModuleMinTemperature(node);
            ReadOvervoltageCount(node);
        }

        /// <summary>
        /// Reads system starts.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected void ReadSystemStarts(NetworkNode node)
        {
            // The reply is decoded by the SYSTEM_STARTS_ADDR case as a two-byte count.
            ReadMemoryBank(DIAGNOSTICS_MB, SYSTEM_STARTS_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads driver max temperature.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected virtual void ReadDriverMaxTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_DRIVER_MAX_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads driver min temperature.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected virtual void ReadDriverMinTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_DRIVER_MIN_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads module max temperature.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected virtual void ReadModuleMaxTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_MODULE_MAX_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads module min temperature.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected virtual void ReadModuleMinTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_MODULE_MIN_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Reads overvoltage count.
        /// </summary>
        /// <param name="node"> The network node.</param>
        protected virtual void ReadOvervoltageCount(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, OVERVOLTAGE_COUNT_ADDR, (byte)HandlerDataSize.SINGLE, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Deals with the reading data for times.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void HandleTimeValuesData(CommLayerInterface.CommunicationMessage message)
        {
            // No default case: a reply from any other address adds no time entry.
            switch (message.Addr)
            {
                case SYSTEM_ON_TIME_ADDR:
                    // Big-endian: Data[0] is the most significant byte, so {0x00,0x01,0x02,0x03}
                    // gives 0x00010203 = 66051. In the default unchecked context, the uint cast
                    // keeps the 32-bit pattern, so a first byte of 0x80 or more gives a value
                    // above 2^31 rather than a negative number.
                    var systemOnTime = (uint)(message.Data[0] << 24 | message.Data[1] << 16 | message.Data[2] << 8 | message.Data[3]);
                    TimeDiagnosticsValues.Add(new TimeDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.SystemOnTime,
                        DriverValue = systemOnTime
                    });
                    break;

                case LAMP_ON_TIME_ADDR:
                    // Same four-byte big-endian decode as the system on-time case.
                    var lampOnTime = (uint)(message.Data[0] << 24 | message.Data[1] << 16 | message.Data[2] << 8 | message.Data[3]);
                    TimeDiagnosticsValues.Add(new TimeDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.ModuleOnTime,
                        DriverValue = lampOnTime
                    });
                    break;
            }
        }

        /// <summary>
        /// Deals with the reading data singles.
        /// </summary>
        /// <param name="message">The message.</param>
        protected virtual void HandleSingleValuesData(CommLayerInterface.CommunicationMessage message)
        {
            // No default case, so unmatched addresses are ignored. Subclass handlers fall back to
            // this switch for addresses they do not handle themselves.
            switch (message.Addr)
            {
                // Two-byte big-endian count: Data {0x01,0x2C} gives 0x012C = 300 starts.
                case SYSTEM_STARTS_ADDR:
                    // System starts
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.SystemStarts,
                        DriverValue = message.Data[0] << 8 | message.Data[1]
                    });
                    break;

                // The raw 16-bit reading is passed to TemperatureFromNtcCharaceristics with the
                // constructor's beta and resistance. The reply must carry at least two bytes.
                case ABS_TEMP_DRIVER_MAX_ADDR:
                    // Driver maximum recorded temperature
                    var driverMaximumRecordedRawValue = message.Data[0] << 8 | message.Data[1];

                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.MaximumRecordedDriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                                DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(driverMaximumRecordedRawValue,
                                          _beta, _resistance)
                    });
                    break;

                // Same decode as the driver maximum, using the constructor's NTC parameters.
                case ABS_TEMP_DRIVER_MIN_ADDR:
                    // Driver minimum recorded temperature
                    var driverMinimumRecordedRawValue = message.Data[0] << 8 | message.Data[1];

                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.MinimumRecordedDriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                                DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(driverMinimumRecordedRawValue,
                                          _beta, _resistance)
                    });
                    break;

                // The module cases call separate methods, which V2's handler also calls for its
                // own module addresses.
                case ABS_TEMP_MODULE_MAX_ADDR:
                    HandleSingleValuesDataModuleMaxTemperature(message);
                    break;

                case ABS_TEMP_MODULE_MIN_ADDR:
                    HandleSingleValuesDataModuleMinTemperature(message);
                    break;

                // Two-byte big-endian count, decoded the same way as system starts.
                case OVERVOLTAGE_COUNT_ADDR:
                    // Overvoltage count
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
                    {
                        DisplayName = DiagnosticsTextResource.MainsOvervoltageCount,
                        DriverValue = message.Data[0] << 8 | message.Data[1]
                    });
                    break;
            }
        }

        /// <summary>
        /// Deals with the reading data singles: Module maximum.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void HandleSingleValuesDataModuleMaxTemperature(CommLayerInterface.CommunicationMessage message)
        {
            // Module maximum recorded temperature
            var moduleMaximumRecordedRawValue = message.Data[0] << 8 | message.Data[1];

            // Unlike the driver cases, the conversion uses the inherited LedModuleBeta and
            // LedModuleR rather than _beta and _resistance.
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.MaximumRecordedLedModuleTemperature,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(moduleMaximumRecordedRawValue,
                                      LedModuleBeta, LedModuleR)
            });
        }

        /// <summary>
        /// Deals with the reading data singles: Module minimum.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void HandleSingleValuesDataModuleMinTemperature(CommLayerInterface.CommunicationMessage message)
        {
            // Module minimum recorded temperature
            var moduleMinimumRecordedRawValue = message.Data[0] << 8 | message.Data[1];

            // Same conversion as the module maximum: the raw reading is combined from two bytes,
            // and LedModuleBeta and LedModuleR are used.
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.MinimumRecordedLedModuleTemperature,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(moduleMinimumRecordedRawValue,
                                      LedModuleBeta, LedModuleR)
            });
        }
    }
}
