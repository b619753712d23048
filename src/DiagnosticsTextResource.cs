/*
 * Exposes localised diagnostics texts as static properties. Each property looks up its own
 * ResourceStrings key through ResourceService on every read, so this code caches nothing. Unit
 * texts sit behind the Unit property. DiagnosticsMotorControllerScriptV1 uses these names and
 * Unit.Hours as the DisplayName and DisplayUnit of its values.
 */
using Languages;

namespace FeatureDiagnostics
{
    public static partial class DiagnosticsTextResource
    {
        /// <summary>
        /// A new Unit is built on every access. It holds no state and its getters do the lookups,
        /// so two reads give different objects that return the same texts.
        /// </summary>
        public static FeatureDiagnostics.Unit Unit
        {
            get
            {
                return new FeatureDiagnostics.Unit();
            }
        }

        /// <summary>
        /// Each getter passes the ResourceStrings key of the same name. When a getter is copied to
        /// add a text, the key must change too, or the new name shows the old text.
        /// </summary>
        public static System.String SystemStarts
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.SystemStarts);
            }
        }

        public static System.String SystemOnTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.SystemOnTime);
            }
        }

        public static System.String ModuleOnTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.ModuleOnTime);
            }
        }

        /// <summary>
        /// The four recorded-temperature labels differ only in their key: the driver pair comes
        /// first, then the LED module pair.
        /// </summary>
        public static System.String MaximumRecordedDriverTemperature
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MaximumRecordedDriverTemperature);
            }
        }

        public static System.String MinimumRecordedDriverTemperature
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MinimumRecordedDriverTemperature);
            }
        }

        public static System.String MaximumRecordedLedModuleTemperature
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MaximumRecordedLedModuleTemperature);
            }
        }

        public static System.String MinimumRecordedLedModuleTemperature
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MinimumRecordedLedModuleTemperature);
            }
        }

        /// <summary>
        /// Whatever GetString returns, null included, is handed straight to the caller, because
        /// this class adds no fallback text.
        /// </summary>
        public static System.String MainsOvervoltageCount
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MainsOvervoltageCount);
            }
        }

        public static System.String LedModuleVoltage
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LedModuleVoltage);
            }
        }

        public static System.String LedModuleCurrent
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LedModuleCurrent);
            }
        }

        public static System.String DriverTemperature
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.DriverTemperature);
            }
        }

        public static System.String LedModuleTemperature
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LedModuleTemperature);
            }
        }

        public static System.String LedModuleDimLevel
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LedModuleDimLevel);
            }
        }

        public static System.String HistoryFaultCode
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.HistoryFaultCode);
            }
        }

        public static System.String LampOnCyclesCount
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LampOnCyclesCount);
            }
        }

        /// <summary>
        /// These status labels follow the same one-key lookup as the rest, and reading one does not
        /// touch any other.
        /// </summary>
        public static System.String ShortCircuit
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.ShortCircuit);
            }
        }

        public static System.String OpenCircuit
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.OpenCircuit);
            }
        }

        public static System.String ModuleNtcMissing
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.ModuleNtcMissing);
            }
        }

        public static System.String ModuleLightReductionActive
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.ModuleLightReductionActive);
            }
        }

        public static System.String ModuleTemperatureTooHigh
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.ModuleTemperatureTooHigh);
            }
        }

        public static System.String MainsTooHigh
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MainsTooHigh);
            }
        }

        public static System.String MainsTooLow
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MainsTooLow);
            }
        }

        public static System.String StartFadeUpActive
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.StartFadeUpActive);
            }
        }

        public static System.String DriverLightReductionActive
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.DriverLightReductionActive);
            }
        }

        /// <summary>
        /// Histogram titles. In this code the per-bin labels are built by
        /// DiagnosticsScript.GetDisplayableBinRangeString rather than looked up here.
        /// </summary>
        public static System.String StartupDriverTemperatureHistogram
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.StartupDriverTemperatureHistogram);
            }
        }

        public static System.String SteadyStateLedModuleTemperatureHistogram
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.SteadyStateLedModuleTemperatureHistogram);
            }
        }

        public static System.String SteadyStateDriverTemperatureHistogram
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.SteadyStateDriverTemperatureHistogram);
            }
        }

        public static System.String LedModuleCurrentHistogram
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LedModuleCurrentHistogram);
            }
        }

        public static System.String LampVoltageHistogram
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LampVoltageHistogram);
            }
        }

        public static System.String MainsVoltageHistogram
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MainsVoltageHistogram);
            }
        }

        /// <summary>
        /// DiagnosticsMotorControllerScriptV1 uses this as the display name of its first time
        /// value, paired with Unit.Hours.
        /// </summary>
        public static System.String LampOnTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LampOnTime);
            }
        }

        /// <summary>
        /// The motor labels below run count then on-time for tilt, pan and zoom. This is the same
        /// order in which the motor controller script adds its values.
        /// </summary>
        public static System.String TiltMotorMoveCount
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.TiltMotorMoveCount);
            }
        }

        public static System.String TiltMotorOnTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.TiltMotorOnTime);
            }
        }

        public static System.String PanMotorMoveCount
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.PanMotorMoveCount);
            }
        }

        public static System.String PanMotorOnTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.PanMotorOnTime);
            }
        }

        public static System.String ZoomMotorMoveCount
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.ZoomMotorMoveCount);
            }
        }

        public static System.String ZoomMotorOnTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.ZoomMotorOnTime);
            }
        }

        /// <summary>
        /// The emergency and duration-test labels are looked up afresh on each read, like every
        /// other property here.
        /// </summary>
        public static System.String LampEmergencyTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LampEmergencyTime);
            }
        }

        public static System.String LampTotalOperationTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LampTotalOperationTime);
            }
        }

        public static System.String LastDurationTestTime
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.LastDurationTestTime);
            }
        }

        public static System.String TimeSinceLastDurationTest
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.TimeSinceLastDurationTest);
            }
        }

        public static System.String TotalNumberOfDischargeCycles
        {
            get
            {
                return DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.TotalNumberOfDischargeCycles);
            }
        }
    }
}
