/*
 * Names the diagnostics text entries for lookup through DiagnosticsTextResource.ResourceService, a
 * ResourceManager over DiagnosticsTextResource.resx that answers in the current UI culture. Each
 * constant's value is spelled exactly as its own name, so the resx entry must carry that same
 * name. Because they are const, the values are copied into calling assemblies when those are
 * compiled, so a changed value only reaches a caller once that caller is rebuilt.
 */
namespace Languages
{
    /// <summary>
    /// Keys of the strings in DiagnosticsTextResource.resx.
    /// </summary>
    public static class ResourceStrings
    {
        /// <summary>
        /// When the resx holds no entry of a key's name, ResourceManager.GetString returns null for
        /// it instead of throwing, so a misspelled or renamed key shows up as a missing text rather
        /// than as an error.
        /// </summary>
        public const string SystemStarts = "SystemStarts";
        public const string SystemOnTime = "SystemOnTime";
        public const string ModuleOnTime = "ModuleOnTime";
        public const string MaximumRecordedDriverTemperature = "MaximumRecordedDriverTemperature";
        public const string MinimumRecordedDriverTemperature = "MinimumRecordedDriverTemperature";
        public const string MaximumRecordedLedModuleTemperature = "MaximumRecordedLedModuleTemperature";
        public const string MinimumRecordedLedModuleTemperature = "MinimumRecordedLedModuleTemperature";
        public const string MainsOvervoltageCount = "MainsOvervoltageCount";
        public const string LedModuleVoltage = "LedModuleVoltage";
        public const string LedModuleCurrent = "LedModuleCurrent";
        public const string DriverTemperature = "DriverTemperature";
        public const string LedModuleTemperature = "LedModuleTemperature";
        public const string LedModuleDimLevel = "LedModuleDimLevel";
        /// <summary>
        /// Entries that share a label, as fault codes do, are told apart by
        /// SingleDiagnosticsValue.DisplayNameExt rather than by keys of their own.
        /// </summary>
        public const string HistoryFaultCode = "HistoryFaultCode";
        public const string LampOnCyclesCount = "LampOnCyclesCount";
        public const string ShortCircuit = "ShortCircuit";
        public const string OpenCircuit = "OpenCircuit";
        public const string ModuleNtcMissing = "ModuleNtcMissing";
        public const string ModuleLightReductionActive = "ModuleLightReductionActive";
        public const string ModuleTemperatureTooHigh = "ModuleTemperatureTooHigh";
        public const string MainsTooHigh = "MainsTooHigh";
        public const string MainsTooLow = "MainsTooLow";
        public const string StartFadeUpActive = "StartFadeUpActive";
        public const string DriverLightReductionActive = "DriverLightReductionActive";
        public const string StartupDriverTemperatureHistogram = "StartupDriverTemperatureHistogram";
        public const string SteadyStateLedModuleTemperatureHistogram = "SteadyStateLedModuleTemperatureHistogram";
        public const string SteadyStateDriverTemperatureHistogram = "SteadyStateDriverTemperatureHistogram";
        public const string LedModuleCurrentHistogram = "LedModuleCurrentHistogram";
        public const string LampVoltageHistogram = "LampVoltageHistogram";
        public const string MainsVoltageHistogram = "MainsVoltageHistogram";
        public const string LampOnTime = "LampOnTime";
        public const string TiltMotorMoveCount = "TiltMotorMoveCount";
        public const string TiltMotorOnTime = "TiltMotorOnTime";
        public const string PanMotorMoveCount = "PanMotorMoveCount";
        public const string PanMotorOnTime = "PanMotorOnTime";
        public const string ZoomMotorMoveCount = "ZoomMotorMoveCount";
        public const string ZoomMotorOnTime = "ZoomMotorOnTime";
        public const string LampEmergencyTime = "LampEmergencyTime";
        public const string LampTotalOperationTime = "LampTotalOperationTime";
        public const string LastDurationTestTime = "LastDurationTestTime";
        public const string TimeSinceLastDurationTest = "TimeSinceLastDurationTest";
        public const string TotalNumberOfDischargeCycles = "TotalNumberOfDischargeCycles";
        /// <summary>
        /// The keys from here on name units rather than values.
        /// </summary>
        public const string Hours = "Hours";
        public const string DegreesCelsius = "DegreesCelsius";
        public const string Volts = "Volts";
        public const string MilliAmps = "MilliAmps";
        public const string Percent = "Percent";
        public const string Time = "Time";
        public const string Seconds = "Seconds";
        public const string Minutes = "Minutes";
        public const string Days = "Days";
    }
}
