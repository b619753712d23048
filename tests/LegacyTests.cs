using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using Stubs;
using Xunit;

namespace FeatureDiagnostics.Tests
{
    /// <summary>
    /// The legacy data handler on the legacy device stand-in, as the host joins them, and the
    /// display value calculation.
    /// </summary>
    public class LegacyTests
    {
        /// <summary>
        /// Holds ReadDone as "Success Message" and FeatureReceived as "feature result", in the
        /// order they are raised; the list is shared by every read in a test, so a test that checks
        /// events after a second read clears it first.
        /// </summary>
        private readonly List<string> _events = new List<string>();
        /// <summary>
        /// One view model serves every read in a test; a later read replaces its Values rather than
        /// appending, as the second read in the TCM test shows.
        /// </summary>
        private readonly DiagnosticsViewModel _viewModel = new DiagnosticsViewModel();

        private void Read(LegacyDevice device)
        {
            var handler = new DiagnosticsLegacyDataHandler(_viewModel, device, device);
            var script = new DiagnosticsLegacyScript(null);
            // The script and the read node are set before ReadConfiguration starts the read; the
            // script is the one that raises FeatureReceived.
            handler.Script = script;
            handler.ReadNode = new NetworkNode();
            handler.ReadDone += (sender, e) => _events.Add($"{e.Success} {e.Message}");
            script.FeatureReceived += (feature, node, result) => _events.Add($"{feature} {result}");
            handler.ReadConfiguration();
        }

        /// <summary>
        /// The defaults give a non-empty SwName, no operator and no alteration factor, so the
        /// reading passes through unchanged, as the 42 for "Starts" shows.
        /// </summary>
        private static SingleDiagnosticsLegacyValue Single(string displayName, string swName = "x", string mathOperator = "", int? alteration = null)
        {
            return new SingleDiagnosticsLegacyValue { DisplayName = displayName, DisplayUnit = "u", SwName = swName, MathOperator = mathOperator, AlterationFactor = alteration };
        }

        [Fact]
        public void LegacyReadFillsTheViewModelFromTheDeviceReadings()
        {
            // Voltage divides by 10 with integer division, so the reading 365 becomes 36, not
            // 36.5.
            var structure = new List<DiagnosticsLegacyValue> { Single("Starts"), Single("Voltage", mathOperator: "/", alteration: 10) };
            var device = new LegacyDevice("LED driver", structure, new uint?[] { 42, 365 });
            // The device starts on layout 2 so the read can be seen switching it back to layout 1.
            device.MemBankLoader.CurrentMemoryLayout = MemoryLayoutSwitch.MemoryLayout2;

            Read(device);

            // ReadDone is raised before FeatureReceived, and a good read reports Ok with the data
            // handler's Ok text.
            Assert.Equal(new[] { "Ok " + FeatureGenericStrings.DataHandler_Ok, "Diagnostics True" }, _events);
            Assert.Equal(MemoryLayoutSwitch.MemoryLayout1, device.MemBankLoader.CurrentMemoryLayout);
            Assert.Equal(new long?[] { 42, 36 }, _viewModel.Values.Cast<SingleDiagnosticsValue>().Select(value => value.DriverValue));
            Assert.Equal("u", _viewModel.Values[1].DisplayUnit);
        }

        [Fact]
        public void TcmDeviceShowsValuesWithoutSwNameBelow53AsNull()
        {
            // Every value subtracts 55, only D has a SwName, and C gets a null reading.
            var structure = new List<DiagnosticsLegacyValue> { Single("A", "", "-", 55), Single("B", "", "-", 55), Single("C", "", "-", 55), Single("D", "sw", "-", 55) };
            var readings = new uint?[] { 130, 100, null, 100 };

            // On a device named TCM 50, A's 130 - 55 = 75 is kept, but B's 100 - 55 = 45 shows as
            // null; D's 45 stays because D has a SwName.
            Read(new LegacyDevice("TCM 50", structure, readings));
            Assert.Equal(new long?[] { 75, null, null, 45 }, _viewModel.Values.Cast<SingleDiagnosticsValue>().Select(value => value.DriverValue));

            // The same structure and readings on a device with another name keep B's 45, so the
            // null rule follows the device name.
            Read(new LegacyDevice("LED driver", structure, readings));
            Assert.Equal(new long?[] { 75, 45, null, 45 }, _viewModel.Values.Cast<SingleDiagnosticsValue>().Select(value => value.DriverValue));
        }

        [Fact]
        public void LegacyOnTimesBitsAndListsBecomeTheirOwnKinds()
        {
            // Bits count from 1 here: the reading 5 is binary 101, which sets bits 1 and 3 and
            // clears bit 2.
            var bits = new BitCollectionDiagnosticsLegacyValue { DisplayName = "Status", DisplayUnit = "" };
            bits.BitValues.AddRange(new[] { 1, 2, 3 }.Select(bit => new BitSingleDiagnosticsLegacyValue { DisplayName = "Bit " + bit, DisplayBit = bit }));
            // An entry without a DisplayBit is expected to give null rather than false.
            bits.BitValues.Add(new BitSingleDiagnosticsLegacyValue { DisplayName = "No bit" });
            // List items are multiplied by 2; the second item's reading is null and is expected to
            // show as 0.
            var list = new ListDiagnosticsLegacyValue { DisplayName = "Histogram", MathOperator = "*", AlterationFactor = 2 };
            list.ListItems.Add(new DiagnosticsLegacyValueListItem { DisplayName = "low" });
            list.ListItems.Add(new DiagnosticsLegacyValueListItem { DisplayName = "high" });
            // The readings are laid out one per leaf in structure order: 3 and null for the two
            // list items, four 5s for the four bit entries, 1000 for the on time and 7 for Starts.
            var structure = new List<DiagnosticsLegacyValue> { list, bits, Single(DiagnosticsTextResource.SystemOnTime, mathOperator: "*", alteration: 2), Single("Starts") };

            Read(new LegacyDevice("LED driver", structure, new uint?[] { 3, null, 5, 5, 5, 5, 1000, 7 }));

            var values = _viewModel.Values;
            // The view model does not keep the structure's order. The single named SystemOnTime
            // becomes a TimeDiagnosticsValue, whose 1000 * 2 gives the 2000 below.
            Assert.Equal(new[] { "Starts", DiagnosticsTextResource.SystemOnTime, "Bit 1", "Bit 2", "Bit 3", "No bit", "Histogram" }, values.Select(value => value.DisplayName));
            Assert.Equal(2000u, ((TimeDiagnosticsValue)values[1]).DriverValue);
            Assert.Equal(new bool?[] { true, false, true, null }, values.OfType<BitDiagnosticsValue>().Select(bit => bit.DriverValue));
            Assert.Equal(new[] { 6, 0 }, ((ListDiagnosticsValue)values[6]).ListItems.Select(item => item.DriverValue));
        }

        [Fact]
        public void LegacyReadEndsInErrorWithoutStructureOrWhenTheReadFails()
        {
            // Without a structure the read reports a communication failure, and Values stays null.
            Read(new LegacyDevice("LED driver", null, new uint?[0]));
            Assert.Equal(new[] { "Error " + FeatureGenericStrings.DataHandler_Error_CommunicationFailure, "Diagnostics False" }, _events);
            Assert.Null(_viewModel.Values);

            _events.Clear();
            // When the device read fails after the structure is known, the same error is reported,
            // but Values already holds the single structure entry.
            Read(new LegacyDevice("LED driver", new List<DiagnosticsLegacyValue> { Single("Starts") }, new uint?[] { 42 }, failRead: true));
            Assert.Equal(new[] { "Error " + FeatureGenericStrings.DataHandler_Error_CommunicationFailure, "Diagnostics False" }, _events);
            Assert.Single(_viewModel.Values);
        }

        /// <summary>
        /// "/" and ":" both truncate toward zero (7 / 2 = 3, -7 with 2 gives -3). "%", an empty
        /// operator or a missing factor leave the value as it is, and a null value stays null. The
        /// LUT:LIN form with 3950 and 10000 turns 625 into 25 degrees and 0 into null, while a LUT
        /// without the second number, or with LOG, leaves the value untouched.
        /// </summary>
        [Theory]
        [InlineData("", 7, 3, 7)]
        [InlineData("+", 7, 3, 10)]
        [InlineData("-", 7, 3, 4)]
        [InlineData("*", 7, 3, 21)]
        [InlineData("/", 7, 2, 3)]
        [InlineData(":", -7, 2, -3)]
        [InlineData("%", 7, 2, 7)]
        [InlineData("+", 7, null, 7)]
        [InlineData("+", null, 3, null)]
        [InlineData("LUT:LIN&3950?10000", 625, null, 25)]
        [InlineData("LUT:LIN&3950?10000", 0, null, null)]
        [InlineData("LUT:LIN&3950", 625, null, 625)]
        [InlineData("LUT:LOG&3950?10000", 625, null, 625)]
        public void DisplayValueFollowsTheOperator(string mathOperator, int? value, int? alteration, int? expected)
        {
            Assert.Equal(expected, DiagnosticsLegacyDataHandler.CalculateDisplayValue(mathOperator, value, alteration));
        }
    }
}
