using System.Collections.Generic;
using System.Linq;
using NetworkLayout;
using Utility;

namespace FeatureDiagnostics
{
    /// <summary>
    /// The NTC conversion, the histogram bin tables and the device class test shared by the
    /// diagnostics scripts.
    /// </summary>
    public static class DiagnosticsUtility
    {
        /// <summary>A raw NTC reading times this is the NTC resistance in ohms.</summary>
        private const int NTC_RESISTANCE_SCALE = 16;
        /// <summary>Raw NTC readings that hold no measurement.</summary>
        private const int NTC_NO_READING_LOW = 0;
        private const int NTC_NO_READING_HIGH = 65535;

        #region - NTC conversion

        /// <summary>
        /// Turns a raw 16-bit NTC reading into whole degrees Celsius with the NTC's beta and its
        /// resistance at 25 degrees. Gives null when either characteristic is missing or not
        /// positive, and for the readings 0 and 65535.
        /// </summary>
        public static int? TemperatureFromNtcCharaceristics(int ntcValue, int? beta, int? resistance)
        {
            if (beta == null || resistance == null || beta <= 0 || resistance <= 0 || ntcValue == NTC_NO_READING_LOW || ntcValue == NTC_NO_READING_HIGH)
            {
                return null;
            }
            return Calculation.ResistanceToTemperature((double)ntcValue * NTC_RESISTANCE_SCALE, resistance.Value, beta.Value, 0);
        }

        #endregion

        #region - Bin tables of the full LED driver diagnostics

        /// <summary>
        /// Driver start-up temperature bins as the raw NTC readings the device bins by, the
        /// coldest bin first (about -20, 0, 20, 40 and 60 °C with beta 3700 and 15 kOhm).
        /// </summary>
        public static List<HistogramBinRange> GetDeviceHistogramBinRange()
        {
            return GetBinRanges(8512, 2919, 1158, 517, 255);
        }

        /// <summary>
        /// Driver steady state temperature bins as raw NTC readings (about 40, 55, 70, 85 and
        /// 100 °C with beta 3700 and 15 kOhm).
        /// </summary>
        public static List<HistogramBinRange> GetDeviceDriverHistogramBinRange()
        {
            return GetBinRanges(517, 301, 184, 117, 77);
        }

        /// <summary>
        /// Module steady state temperature bins as raw NTC readings (about 25, 45, 65, 85 and
        /// 105 °C with beta 3700 and 15 kOhm).
        /// </summary>
        public static List<HistogramBinRange> GetDeviceModuleHistogramBinRange()
        {
            return GetBinRanges(938, 430, 216, 117, 68);
        }

        /// <summary>
        /// Turns each raw NTC edge of the ranges into degrees Celsius.
        /// </summary>
        public static List<HistogramBinRange> GetDeviceDefaultHistogramBinRange(List<HistogramBinRange> ranges, int? beta, int? resistance)
        {
            int? ToDegreesCelsius(int? edge) => edge == null ? null : TemperatureFromNtcCharaceristics(edge.Value, beta, resistance);

            return ranges.Select(range => new HistogramBinRange
            {
                LowerBoundFromHigherCurentInclusive = ToDegreesCelsius(range.LowerBoundFromHigherCurentInclusive),
                UpperBoundUppperFromLowerCurrentExclusive = ToDegreesCelsius(range.UpperBoundUppperFromLowerCurrentExclusive)
            }).ToList();
        }

        /// <summary>
        /// LED current bins in mA, edges at 20, 40, 60, 80 and 100 % of the maximum current.
        /// </summary>
        public static List<HistogramBinRange> GetDeviceLedCurrentHistogramBinRange(int maxCurrent)
        {
            return GetBinRanges(maxCurrent * 20 / 100, maxCurrent * 40 / 100, maxCurrent * 60 / 100, maxCurrent * 80 / 100, maxCurrent);
        }

        /// <summary>
        /// Four LED voltage bins in V, edges at 50, 75 and 100 % of the maximum voltage.
        /// </summary>
        public static List<HistogramBinRange> GetDeviceLedVoltageHistogramBinRange(int maxVoltage)
        {
            return GetBinRanges(maxVoltage * 50 / 100, maxVoltage * 75 / 100, maxVoltage);
        }

        /// <summary>
        /// Mains voltage bins in V.
        /// </summary>
        public static List<HistogramBinRange> GetDeviceMainsHistogramBinRange()
        {
            return GetBinRanges(180, 200, 220, 240, 260);
        }

        #endregion

        #region - Temperature bin tables of LED subset 3, in °C

        public static List<HistogramBinRange> GetIp1DriverTempBinRanges()
        {
            return GetBinRanges(-40, -20, 0, 20, 40);
        }

        public static List<HistogramBinRange> GetIndoorDriverTempBinRanges()
        {
            return GetBinRanges(-10, 0, 10, 20, 30);
        }

        public static List<HistogramBinRange> GetIp1ModuleTempBinRanges()
        {
            return GetBinRanges(0, 25, 50, 75, 100);
        }

        public static List<HistogramBinRange> GetIndoorModuleTempBinRanges()
        {
            return GetBinRanges(30, 45, 60, 75, 90);
        }

        public static List<HistogramBinRange> GetIp1DriverTempSteadyStateBinRanges()
        {
            return GetBinRanges(10, 30, 50, 70, 90);
        }

        public static List<HistogramBinRange> GetIndoorDriverTempSteadyStateBinRanges()
        {
            return GetBinRanges(40, 50, 60, 70, 80);
        }

        #endregion

        /// <summary>
        /// True for an outdoor (IP-rated) LED driver.
        /// </summary>
        public static bool IsIPDevice(DeviceType deviceType, FamilyType familyType)
        {
            return deviceType == DeviceType.LedDriver && familyType == FamilyType.Outdoor;
        }

        /// <summary>
        /// One bin below the first edge, one between each two neighbours and one above the last.
        /// </summary>
        private static List<HistogramBinRange> GetBinRanges(params int[] edges)
        {
            List<HistogramBinRange> ranges = new List<HistogramBinRange>();
            int? lower = null;
            foreach (int edge in edges)
            {
                ranges.Add(new HistogramBinRange { LowerBoundFromHigherCurentInclusive = lower, UpperBoundUppperFromLowerCurrentExclusive = edge });
                lower = edge;
            }
            ranges.Add(new HistogramBinRange { LowerBoundFromHigherCurentInclusive = lower });
            return ranges;
        }
    }
}
