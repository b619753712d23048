/*
 * Provides localised unit labels, each getter fetching its ResourceStrings key through
 * DiagnosticsTextResource.ResourceService on every read. The properties are instance members but
 * use no instance state. So every Unit object returns the same texts, including the new one that
 * DiagnosticsTextResource.Unit creates on each access.
 */
using Languages;

namespace FeatureDiagnostics
{
    public class Unit
    {
        /// <summary>
        /// DiagnosticsMotorControllerScriptV1 uses this as the DisplayUnit of its four on-time
        /// values.
        /// </summary>
        public System.String Hours
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.Hours);
            }
        }

        public System.String DegreesCelsius
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.DegreesCelsius);
            }
        }

        public System.String Volts
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.Volts);
            }
        }

        public System.String MilliAmps
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.MilliAmps);
            }
        }

        public System.String Percent
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.Percent);
            }
        }

        /// <summary>
        /// Time is a key of its own, separate from Seconds, Minutes and Days, and each of them is a
        /// distinct lookup.
        /// </summary>
        public System.String Time
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.Time);
            }
        }

        public System.String Seconds
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.Seconds);
            }
        }

        public System.String Minutes
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.Minutes);
            }
        }

        public System.String Days
        {
            get
            {
                return FeatureDiagnostics.DiagnosticsTextResource.ResourceService.GetString(ResourceStrings.Days);
            }
        }
    }
}
