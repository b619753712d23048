using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Stubs;
using Xunit;

namespace FeatureDiagnostics.Tests
{
    /// <summary>
    /// The scripts on the memory bank device stand-in, as the host joins them.
    /// </summary>
    public class ScriptTests
    {
        /// <summary>
        /// Bank numbers used by name wherever a test writes or alters the module characteristics.
        /// </summary>
        private const ushort MTP_MB = 0xCF06;
        private const ushort LED_PRODUCT_PROPERTIES_MB = 0xCF32;

        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test starts with empty
        /// banks.
        /// </summary>
        private readonly MemoryBankDevice _device = new MemoryBankDevice();

        private void Write(ushort bank, int address, string hex)
        {
            // Spaces only group the hex for reading; Convert.FromHexString needs an even number of
            // hex digits with no separators.
            _device.Write(bank, address, Convert.FromHexString(hex.Replace(" ", "")));
        }

        /// <summary>Module NTC beta 3950 and 10 kOhm; 700 mA and 48 V maxima.</summary>
        private void WriteModuleCharacteristics()
        {
            // 0F6E is 3950 and 2710 is 10000, from address 13.
            Write(MTP_MB, 13, "0F6E 2710");
            // 02BC is 700 and 0030 is 48, from address 6.
            Write(LED_PRODUCT_PROPERTIES_MB, 6, "02BC 0030");
        }

        private static IList<DiagnosticsValue> Run(DiagnosticsScript script, NetworkNode node = null)
        {
            // Every update rereads the device, and GetDiagnosticsValues returns what the last
            // update found, as RepeatedUpdateStartsAfresh relies on.
            script.UpdateDiagnostics(node ?? new NetworkNode());
            return script.GetDiagnosticsValues();
        }

        private static T Value<T>(IList<DiagnosticsValue> values, string displayName) where T : DiagnosticsValue
        {
            // Single throws when the name is missing or appears more than once for that kind, so a
            // duplicated or dropped label fails the test.
            return values.OfType<T>().Single(value => value.DisplayName == displayName);
        }

        private static long? Single(IList<DiagnosticsValue> values, string displayName)
        {
            return Value<SingleDiagnosticsValue>(values, displayName).DriverValue;
        }

        private static string[] Labels(IList<DiagnosticsValue> values, string displayName)
        {
            return Value<ListDiagnosticsValue>(values, displayName).ListItems.Select(item => item.DisplayName).ToArray();
        }

        private static int[] Counts(IList<DiagnosticsValue> values, string displayName)
        {
            return Value<ListDiagnosticsValue>(values, displayName).ListItems.Select(item => item.DriverValue).ToArray();
        }

        [Fact]
        public void LedScriptReadsTheFullDriverDiagnostics()
        {
            WriteModuleCharacteristics();
            // From address 4, 012C gives the 300 system starts and 00001234 gives the 4660 system
            // on time; the rest holds the temperatures, current, dim level and status bits
            // asserted below.
            Write(53005, 4, "012C 00001234 00001000 012C 0B67 0064 0271 0003 0024 01F4 0200 0271 50 0005");
            // Zeroes the counter area first, so every counter after the six written next holds
            // zero.
            _device.Write(53005, 35, new byte[112]);
            // Six 4-byte counters, 1 to 6, are expected back as the startup driver temperature
            // histogram.
            Write(53005, 35, "00000001 00000002 00000003 00000004 00000005 00000006");

            var values = Run(new DiagnosticsLedScriptV1(_device, 3700, 15000));

            Assert.Equal(300, Single(values, DiagnosticsTextResource.SystemStarts));
            Assert.Equal(55, Single(values, DiagnosticsTextResource.MaximumRecordedDriverTemperature));
            Assert.Equal(0, Single(values, DiagnosticsTextResource.MinimumRecordedDriverTemperature));
            Assert.Equal(73, Single(values, DiagnosticsTextResource.MaximumRecordedLedModuleTemperature));
            Assert.Equal(25, Single(values, DiagnosticsTextResource.LedModuleTemperature));
            Assert.Equal(500, Single(values, DiagnosticsTextResource.LedModuleCurrent));
            Assert.Equal(80, Single(values, DiagnosticsTextResource.LedModuleDimLevel));
            Assert.Equal(4660u, Value<TimeDiagnosticsValue>(values, DiagnosticsTextResource.SystemOnTime).DriverValue);
            Assert.Equal(new bool?[] { true, false, true, false, false, false, false, false }, values.OfType<BitDiagnosticsValue>().Select(bit => bit.DriverValue));
            // Labels step by 20 between open-ended first and last ranges.
            Assert.Equal(new[] { "<-20", "-20 - 0", "0 - 20", "20 - 40", "40 - 60", ">60" }, Labels(values, DiagnosticsTextResource.StartupDriverTemperatureHistogram));
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Counts(values, DiagnosticsTextResource.StartupDriverTemperatureHistogram));
            // This label follows the product property bank: RepeatedUpdateStartsAfresh gets "<0"
            // for it when that read fails.
            Assert.Equal("<140", Labels(values, DiagnosticsTextResource.LedModuleCurrentHistogram)[0]);
            Assert.Equal(new[] { "<24", "24 - 36", "36 - 48", ">48" }, Labels(values, DiagnosticsTextResource.LampVoltageHistogram));
            // 27 values in all, so adding or dropping any value changes this count.
            Assert.Equal(27, values.Count);
        }

        [Fact]
        public void LedModuleHistogramFallsBackToDefaultNtcWithoutModuleCharacteristics()
        {
            // The 143 zero bytes cover the diagnostics area, while the MTP and product property
            // banks stay unwritten.
            _device.Write(53005, 4, new byte[143]);

            var values = Run(new DiagnosticsLedScriptV1(_device, 3700, 15000));

            // Without module characteristics, the module temperature histogram falls back to 25 to
            // 105 in steps of 20.
            Assert.Equal(new[] { "<25", "25 - 45", "45 - 65", "65 - 85", "85 - 105", ">105" }, Labels(values, DiagnosticsTextResource.SteadyStateLedModuleTemperatureHistogram));
            // The live module temperature gets no value at all, where the full read gave 25.
            Assert.Null(Single(values, DiagnosticsTextResource.LedModuleTemperature));
        }

        [Fact]
        public void Subset1V1ReadsItsCounters()
        {
            WriteModuleCharacteristics();
            // 0064 gives 100 starts, 00010203 gives 66051 and 00000E10 gives 3600 for the two on
            // times, and the final 0007 is the overvoltage count.
            Write(0x2600, 4, "0064 00010203 00000E10 012C 0B67 0271 0064 0007");

            var values = Run(new DiagnosticsLedSubset1ScriptV1(_device, 3700, 15000));

            Assert.Equal(100, Single(values, DiagnosticsTextResource.SystemStarts));
            Assert.Equal(55, Single(values, DiagnosticsTextResource.MaximumRecordedDriverTemperature));
            Assert.Equal(0, Single(values, DiagnosticsTextResource.MinimumRecordedDriverTemperature));
            Assert.Equal(25, Single(values, DiagnosticsTextResource.MaximumRecordedLedModuleTemperature));
            Assert.Equal(73, Single(values, DiagnosticsTextResource.MinimumRecordedLedModuleTemperature));
            Assert.Equal(7, Single(values, DiagnosticsTextResource.MainsOvervoltageCount));
            Assert.Equal(66051u, Value<TimeDiagnosticsValue>(values, DiagnosticsTextResource.SystemOnTime).DriverValue);
            Assert.Equal(3600u, Value<TimeDiagnosticsValue>(values, DiagnosticsTextResource.ModuleOnTime).DriverValue);
            // Eight values, so any value added to this script changes the count.
            Assert.Equal(8, values.Count);
        }

        [Fact]
        public void Subset1V2AndV3ReadTheirOwnLayoutAndLeaveSystemStartsToV1()
        {
            WriteModuleCharacteristics();
            // Here the driver temperatures are single bytes: 0x5A (90) and 0x2D (45) are expected
            // as 35 and -10 degrees, 55 less each. 0002 is the overvoltage count, then 0007 and
            // 0201 hold the lamp cycles.
            Write(0x2600, 4, "0064 00010203 00000E10 5A 2D 0271 0064 0002 0007 0201");

            var v2 = Run(new DiagnosticsLedSubset1ScriptV2(_device, 3700, 15000));

            Assert.Equal(100, Single(v2, DiagnosticsTextResource.SystemStarts));
            Assert.Equal(35, Single(v2, DiagnosticsTextResource.MaximumRecordedDriverTemperature));
            Assert.Equal(-10, Single(v2, DiagnosticsTextResource.MinimumRecordedDriverTemperature));
            Assert.Equal(25, Single(v2, DiagnosticsTextResource.MaximumRecordedLedModuleTemperature));
            Assert.Equal(73, Single(v2, DiagnosticsTextResource.MinimumRecordedLedModuleTemperature));
            Assert.Equal(2, Single(v2, DiagnosticsTextResource.MainsOvervoltageCount));
            Assert.Equal(7, Single(v2, DiagnosticsTextResource.LampOnCyclesCount));
            Assert.Equal(9, v2.Count);

            // V3: 0xFF is no recorded temperature; the low word of the lamp cycles comes first.
            Write(0x2600, 0x0E, "FF");
            // V3 reads the same bank after address 0x0E, the byte that held 5A, is overwritten
            // with FF.
            var v3 = Run(new DiagnosticsLedSubset1ScriptV3(_device, 3700, 15000));

            Assert.Null(Single(v3, DiagnosticsTextResource.MaximumRecordedDriverTemperature));
            Assert.Equal(-10, Single(v3, DiagnosticsTextResource.MinimumRecordedDriverTemperature));
            // V3 joins 0007 as the low word and 0201 as the high word into 0x02010007, where V2
            // took only 7.
            Assert.Equal(0x02010007, Single(v3, DiagnosticsTextResource.LampOnCyclesCount));
            Assert.Equal(73, Single(v3, DiagnosticsTextResource.MinimumRecordedLedModuleTemperature));
        }

        [Fact]
        public void Subset2V1ReadsLiveValuesAndStatusBits()
        {
            WriteModuleCharacteristics();
            // 0030 and 02BC are the 48 and 700 live values; 0271 (625) becomes 25 degrees through
            // the NTC characteristics; 64 is a dim level of 100; and the last byte 03 sets the
            // first two of eight status bits.
            Write(9984, 4, "0030 02BC 0200 0271 64 00 03");

            var values = Run(new DiagnosticsLedSubset2ScriptV1(_device, 3700, 15000));

            Assert.Equal(48, Single(values, DiagnosticsTextResource.LedModuleVoltage));
            Assert.Equal(700, Single(values, DiagnosticsTextResource.LedModuleCurrent));
            Assert.Equal(40, Single(values, DiagnosticsTextResource.DriverTemperature));
            Assert.Equal(25, Single(values, DiagnosticsTextResource.LedModuleTemperature));
            Assert.Equal(100, Single(values, DiagnosticsTextResource.LedModuleDimLevel));
            Assert.Equal(new bool?[] { true, true, false, false, false, false, false, false }, values.OfType<BitDiagnosticsValue>().Select(bit => bit.DriverValue));
        }

        [Fact]
        public void Subset2V2ReadsItsLayoutAndTheDriverFlagOfTheFirstStatusByte()
        {
            WriteModuleCharacteristics();
            // This layout stores the driver temperature as one byte, 0x50 (80), shown as 25, and
            // ends with two status bytes, 01 and 80.
            Write(9984, 4, "0030 02BC 50 0271 64 01 80");

            // Nulls for both numeric arguments still let the module temperature come out as 25.
            var values = Run(new DiagnosticsLedSubset2ScriptV2(_device, null, null));

            Assert.Equal(48, Single(values, DiagnosticsTextResource.LedModuleVoltage));
            Assert.Equal(25, Single(values, DiagnosticsTextResource.DriverTemperature));
            Assert.Equal(25, Single(values, DiagnosticsTextResource.LedModuleTemperature));
            Assert.Equal(100, Single(values, DiagnosticsTextResource.LedModuleDimLevel));
            // Nine flags: 0x80 sets the eighth of the bits from the second byte, and the ninth,
            // last value is the driver flag taken from the first byte, 01.
            Assert.Equal(new bool?[] { false, false, false, false, false, false, false, true, true }, values.OfType<BitDiagnosticsValue>().Select(bit => bit.DriverValue));
            Assert.Equal(DiagnosticsTextResource.DriverLightReductionActive, values.Last().DisplayName);
        }

        private void WriteSubset3Histograms()
        {
            // Zeroes the area, then puts six counters at 0x04 and four at 0x4C; 0x4C - 0x04 = 72
            // bytes, so the 18 counters between them stay zero.
            _device.Write(0x2800, 4, new byte[112]);
            Write(0x2800, 0x04, "00000001 00000002 00000003 00000004 00000005 00000006");
            Write(0x2800, 0x4C, "00000007 00000008 00000009 0000000A");
        }

        [Fact]
        public void Subset3ReadsOutdoorHistograms()
        {
            WriteModuleCharacteristics();
            WriteSubset3Histograms();

            // An LED driver in the outdoor family selects the outdoor label tables.
            var values = Run(new DiagnosticsLedSubset3ScriptV1(_device), new DeviceNode { DeviceType = DeviceType.LedDriver, FamilyType = FamilyType.Outdoor });

            // Six histograms are read when module characteristics exist.
            Assert.Equal(6, values.Count);
            Assert.Equal(new[] { "<-40", "-40 - -20", "-20 - 0", "0 - 20", "20 - 40", ">40" }, Labels(values, DiagnosticsTextResource.StartupDriverTemperatureHistogram));
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Counts(values, DiagnosticsTextResource.StartupDriverTemperatureHistogram));
            Assert.Equal("<0", Labels(values, DiagnosticsTextResource.SteadyStateLedModuleTemperatureHistogram)[0]);
            // ">700" follows the 700 maximum written by WriteModuleCharacteristics.
            Assert.Equal(">700", Labels(values, DiagnosticsTextResource.LedModuleCurrentHistogram)[5]);
            // The four counters at 0x4C are read as the lamp voltage histogram.
            Assert.Equal(new[] { 7, 8, 9, 10 }, Counts(values, DiagnosticsTextResource.LampVoltageHistogram));
        }

        [Fact]
        public void Subset3UsesIndoorTablesLeavesOutTheModuleWithoutNtcAndReadsNothingForAPlainNode()
        {
            // No module characteristics are written here, so the NTC data is missing.
            WriteSubset3Histograms();
            var script = new DiagnosticsLedSubset3ScriptV1(_device);

            var indoor = Run(script, new DeviceNode { DeviceType = DeviceType.LedDriver, FamilyType = FamilyType.Indoor });

            Assert.Equal("<-10", Labels(indoor, DiagnosticsTextResource.StartupDriverTemperatureHistogram)[0]);
            Assert.Equal("<40", Labels(indoor, DiagnosticsTextResource.SteadyStateDriverTemperatureHistogram)[0]);
            // Without NTC data the module temperature histogram is left out, which leaves five
            // values.
            Assert.DoesNotContain(indoor, value => value.DisplayName == DiagnosticsTextResource.SteadyStateLedModuleTemperatureHistogram);
            Assert.Equal(5, indoor.Count);

            // Only an LED driver in the outdoor family gets the outdoor tables; a motor controller
            // in that family still starts at "<-10".
            var outdoorMotor = Run(script, new DeviceNode { DeviceType = DeviceType.MotorController, FamilyType = FamilyType.Outdoor });
            Assert.Equal("<-10", Labels(outdoorMotor, DiagnosticsTextResource.StartupDriverTemperatureHistogram)[0]);

            // A plain NetworkNode rather than a DeviceNode gives no values.
            Assert.Empty(Run(script));
        }

        [Fact]
        public void Subset4NumbersTheHistoryFaultCodesFromOne()
        {
            // The code is each word's first byte, so 1100 gives 0x11; the five zero words still
            // count as entries, for eight in all.
            Write(0x2900, 4, "1100 2200 3300 0000 0000 0000 0000 0000");

            var faults = Run(new DiagnosticsLedSubset4ScriptV1(_device)).Cast<SingleDiagnosticsValue>().ToList();

            Assert.Equal(8, faults.Count);
            // DisplayNameExt numbers the faults from 1 in read order.
            Assert.Equal(new int?[] { 1, 2, 3 }, faults.Take(3).Select(fault => fault.DisplayNameExt));
            Assert.Equal(new long?[] { 0x11, 0x22, 0x33 }, faults.Take(3).Select(fault => fault.DriverValue));
            Assert.All(faults, fault => Assert.Equal(DiagnosticsTextResource.HistoryFaultCode, fault.DisplayName));
        }

        [Fact]
        public void MotorControllerReadsCountsAndOnTimesInHours()
        {
            // Seven 4-byte counters: the times 1234, 10, 20 and 30 sit at the first, third, fifth
            // and seventh places, with the counts 100, 200 and 300 between them.
            Write(0xC705, 4, "000004D2 00000064 0000000A 000000C8 00000014 0000012C 0000001E");

            var values = Run(new DiagnosticsMotorControllerScriptV1(_device));

            Assert.Equal(new long?[] { 100, 200, 300 }, values.OfType<SingleDiagnosticsValue>().Select(value => value.DriverValue));
            Assert.Equal(new uint?[] { 1234, 10, 20, 30 }, values.OfType<TimeDiagnosticsValue>().Select(value => value.DriverValue));
            Assert.Equal(DiagnosticsTextResource.PanMotorOnTime, values.OfType<TimeDiagnosticsValue>().ElementAt(2).DisplayName);
            Assert.All(values.OfType<TimeDiagnosticsValue>(), value => Assert.Equal(DiagnosticsTextResource.Unit.Hours, value.DisplayUnit));
        }

        /// <summary>The test's memory bank device, with its replies altered by the test.</summary>
        private class AlteredReplies : ICommunicationManager
        {
            private readonly MemoryBankDevice _memory;

            public AlteredReplies(MemoryBankDevice memory)
            {
                _memory = memory;
            }

            /// <summary>
            /// Passes each reply through unchanged until a test sets it to change replies from
            /// chosen banks.
            /// </summary>
            public Func<ushort, CommunicationMessage, CommunicationMessage> Alter { get; set; } = (bank, message) => message;

            public CommunicationMessage ReadMemoryBank(ushort memoryBank, byte address, int length, NetworkNode node)
            {
                // Every read goes through Alter along with its bank number, so the script only
                // sees the altered reply.
                return Alter(memoryBank, _memory.ReadMemoryBank(memoryBank, address, length, node));
            }
        }

        [Fact]
        public void NtcReplyFromAnotherAddressIsIgnored()
        {
            Write(MTP_MB, 13, "0F6E 2710");
            Write(9984, 4, "0030 02BC 0200 0271 64 0003");
            var device = new AlteredReplies(_device);
            device.Alter = (bank, message) =>
            {
                // Shifting the MTP reply's address makes it look like the reply to a read at
                // another address.
                if (bank == MTP_MB)
                    message.Addr++;
                return message;
            };

            var values = Run(new DiagnosticsLedSubset2ScriptV1(device, 3700, 15000));

            // The reply with the wrong address is not used, so the module temperature is null even
            // though 0271 is present.
            Assert.Null(Single(values, DiagnosticsTextResource.LedModuleTemperature));
        }

        [Fact]
        public void RepeatedUpdateStartsAfresh()
        {
            // Only the product properties are written, so the NTC data is missing in both runs.
            Write(LED_PRODUCT_PROPERTIES_MB, 6, "02BC 0030");
            _device.Write(0x2800, 4, new byte[112]);
            var device = new AlteredReplies(_device);
            var script = new DiagnosticsLedSubset3ScriptV1(device);
            // FamilyType is not set and so holds its default, Indoor, the enum's first member.
            var node = new DeviceNode { DeviceType = DeviceType.LedDriver };

            Assert.Equal("<140", Labels(Run(script, node), DiagnosticsTextResource.LedModuleCurrentHistogram)[0]);

            // From here on, the product property read fails with Success.Error.
            device.Alter = (bank, message) => bank == LED_PRODUCT_PROPERTIES_MB ? new CommunicationMessage { Addr = message.Addr, Result = Success.Error } : message;
            var second = Run(script, node);

            // The second run keeps nothing from the first: it still has five values, and the
            // current labels fall back to "<0" rather than keeping "<140".
            Assert.Equal(5, second.Count);
            Assert.Equal("<0", Labels(second, DiagnosticsTextResource.LedModuleCurrentHistogram)[0]);
        }

        /// <summary>
        /// 625 with beta 3950 and 10000 ohms gives 25 degrees; raw readings of 0 and 65535, a
        /// missing beta and a zero resistance each give null.
        /// </summary>
        [Theory]
        [InlineData(625, 3950, 10000, 25)]
        [InlineData(0, 3950, 10000, null)]
        [InlineData(65535, 3950, 10000, null)]
        [InlineData(625, null, 10000, null)]
        [InlineData(625, 3950, 0, null)]
        public void NtcReadingTurnsIntoDegreesCelsius(int ntcValue, int? beta, int? resistance, int? expected)
        {
            Assert.Equal(expected, DiagnosticsUtility.TemperatureFromNtcCharaceristics(ntcValue, beta, resistance));
        }
    }
}
