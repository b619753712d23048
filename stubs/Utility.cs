// Stand-in for the larger program's Utility library: only the members FeatureDiagnostics calls.
using System;

namespace Utility
{
    public static class Constants
    {
        /// <summary>Bits in one byte, for joining bytes into a number.</summary>
        public const int ByteShift = 8;
    }

    public static class Conversion
    {
        /// <summary>
        /// Joins 2 or 4 bytes into a number, most significant byte first.
        /// </summary>
        public static uint ToUInt(byte[] bytes)
        {
            uint value = 0;
            foreach (byte b in bytes)
            {
                value = value << Constants.ByteShift | b;
            }
            return value;
        }
    }

    public static class Calculation
    {
        private const double KELVIN_AT_0_CELSIUS = 273.15;
        private const double KELVIN_AT_25_CELSIUS = 298.15;

        /// <summary>
        /// NTC beta equation, 1/T = 1/T25 + ln(R/R25)/beta with T in kelvin, giving whole degrees
        /// Celsius plus offset.
        /// </summary>
        public static int ResistanceToTemperature(double resistance, int r25, int beta, int offset)
        {
            double kelvin = 1.0 / (1.0 / KELVIN_AT_25_CELSIUS + Math.Log(resistance / r25) / beta);
            return (int)Math.Round(kelvin - KELVIN_AT_0_CELSIUS) + offset;
        }
    }

    /// <summary>
    /// Read lengths in bytes: SINGLE and SHORT are one 16-bit word, QUAD two words.
    /// </summary>
    public enum HandlerDataSize : byte
    {
        SINGLE = 2,
        SHORT = 2,
        QUAD = 4
    }

    /// <summary>
    /// A feature of the device: its id and the number of values it holds.
    /// </summary>
    public class Feature
    {
        public Feature(string featureId, int values)
        {
            FeatureId = featureId;
            Values = values;
        }

        public string FeatureId { get; }
        public int Values { get; }
    }

    public static class FeatureSet
    {
        public static Feature Diagnostics { get; } = new Feature("Diagnostics", 0);
        public static Feature DiagnosticsLed { get; } = new Feature("DiagnosticsLed", 0);
        /// <summary>Read as Values / 2 = 28 bytes: seven 4-byte counters.</summary>
        public static Feature DiagnosticsMotorController { get; } = new Feature("DiagnosticsMotorController", 56);
    }
}

namespace Utility.Types
{
    /// <summary>
    /// The host's token for cancelling long running calls; nothing in the stand-ins cancels.
    /// </summary>
    public class CancellationToken
    {
    }
}
