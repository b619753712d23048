// Does the host program's part for FeatureDiagnostics:
//   dotnet run --project example -- <script class> <input file>
//   dotnet run --project example -- legacy <input file>
// The input holds one item a line, the first word saying what it is; '#' starts a comment.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeviceLayerInterface;
using FeatureDiagnostics;
using NetworkLayout;
using Stubs;

// Everything from the first '#' on is dropped and blank lines are skipped. A line with any '|' is
// split on '|', each field trimmed and empty fields kept. Other lines are split on spaces with
// empty entries removed. For example, "mem 3 0x10 0A 0B # x" gives mem, 3, 0x10, 0A, 0B.
List<string[]> lines = File.ReadAllLines(args[1])
    .Select(line => line.Split('#')[0].Trim())
    .Where(line => line.Length > 0)
    .Select(line => line.Contains('|') ? line.Split('|').Select(field => field.Trim()).ToArray() : line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    .ToList();

// args[1] has already been read above. Any args[0] other than legacy is taken as a script class
// name, and an unknown one is rejected only after the whole input is parsed.
if (args[0] == "legacy")
{
    RunLegacy();
}
else
{
    RunScript();
}

// Script mode: "mem <bank> <address> <hex bytes>", "beta <n>", "resistance <n>",
// "node <device type> <family type>".
void RunScript()
{
    // All lines are applied before any script is built. A later beta, resistance or node line
    // replaces an earlier one, and overlapping mem lines leave the later bytes.
    MemoryBankDevice device = new MemoryBankDevice();
    int? beta = null;
    int? resistance = null;
    NetworkNode node = new NetworkNode();
    foreach (string[] fields in lines)
    {
        // Lines with an unknown first word are skipped without error. A known word with too few
        // fields throws IndexOutOfRangeException.
        switch (fields[0])
        {
            case "mem":
                // Every field after the address is joined before hex decoding, so "0A0B 0C" and
                // "0A 0B 0C" both write three bytes. An odd number of hex digits makes
                // Convert.FromHexString throw.
                device.Write((ushort)Number(fields[1]), Number(fields[2]), Convert.FromHexString(string.Concat(fields.Skip(3))));
                break;
            case "beta":
                beta = Number(fields[1]);
                break;
            case "resistance":
                resistance = Number(fields[1]);
                break;
            case "node":
                node = new DeviceNode { DeviceType = Enum.Parse<DeviceType>(fields[1]), FamilyType = Enum.Parse<FamilyType>(fields[2]) };
                break;
        }
    }

    // The last three classes take only the device, so beta and resistance lines have no effect on
    // them.
    DiagnosticsScript script = args[0] switch
    {
        "DiagnosticsLedScriptV1" => new DiagnosticsLedScriptV1(device, beta, resistance),
        "DiagnosticsLedSubset1ScriptV1" => new DiagnosticsLedSubset1ScriptV1(device, beta, resistance),
        "DiagnosticsLedSubset1ScriptV2" => new DiagnosticsLedSubset1ScriptV2(device, beta, resistance),
        "DiagnosticsLedSubset1ScriptV3" => new DiagnosticsLedSubset1ScriptV3(device, beta, resistance),
        "DiagnosticsLedSubset2ScriptV1" => new DiagnosticsLedSubset2ScriptV1(device, beta, resistance),
        "DiagnosticsLedSubset2ScriptV2" => new DiagnosticsLedSubset2ScriptV2(device, beta, resistance),
        "DiagnosticsLedSubset3ScriptV1" => new DiagnosticsLedSubset3ScriptV1(device),
        "DiagnosticsLedSubset4ScriptV1" => new DiagnosticsLedSubset4ScriptV1(device),
        "DiagnosticsMotorControllerScriptV1" => new DiagnosticsMotorControllerScriptV1(device),
        _ => throw new ArgumentException("Unknown script class: " + args[0])
    };
    script.UpdateDiagnostics(node);
    Print(script.GetDiagnosticsValues());
}

// Legacy mode, fields separated by '|': "name | <display name>", "layout | <memory layout>",
// "single | <name> | <unit> | <SwName> | <operator> | <alteration> | <raw>",
// "bits | <name> | <unit> | then <bit name> | <display bit> | <raw> for each bit",
// "list | <name> | <unit> | <operator> | <alteration> | then <item name> | <raw> for each item".
// An empty alteration, display bit or raw reading is null.
void RunLegacy()
{
    string displayName = "";
    MemoryLayoutSwitch layout = MemoryLayoutSwitch.MemoryLayout1;
    List<DiagnosticsLegacyValue> structure = new List<DiagnosticsLegacyValue>();
    // The readings form one flat list in the order LegacyDevice.LoadDiagnosticsValues fills
    // DriverValue fields: one per single, one per bit and one per list item. Each case below adds
    // to the structure and the readings together so the two stay aligned.
    List<uint?> readings = new List<uint?>();
    foreach (string[] fields in lines)
    {
        switch (fields[0])
        {
            case "name":
                displayName = fields[1];
                break;
            case "layout":
                layout = Enum.Parse<MemoryLayoutSwitch>(fields[1]);
                break;
            case "single":
                structure.Add(new SingleDiagnosticsLegacyValue { DisplayName = fields[1], DisplayUnit = fields[2], SwName = fields[3], MathOperator = fields[4], AlterationFactor = OptionalNumber(fields[5]) });
                readings.Add((uint?)OptionalNumber(fields[6]));
                break;
            case "bits":
                BitCollectionDiagnosticsLegacyValue bits = new BitCollectionDiagnosticsLegacyValue { DisplayName = fields[1], DisplayUnit = fields[2] };
                // Fields from the fourth on are taken in threes, and leftovers that do not fill a
                // triple are dropped. So "bits | S | | A | 1 | 1 | B | 2" yields only bit A.
                for (int i = 3; i + 2 < fields.Length; i += 3)
                {
                    bits.BitValues.Add(new BitSingleDiagnosticsLegacyValue { DisplayName = fields[i], DisplayBit = OptionalNumber(fields[i + 1]) });
                    readings.Add((uint?)OptionalNumber(fields[i + 2]));
                }
                structure.Add(bits);
                break;
            case "list":
                ListDiagnosticsLegacyValue list = new ListDiagnosticsLegacyValue { DisplayName = fields[1], DisplayUnit = fields[2], MathOperator = fields[3], AlterationFactor = OptionalNumber(fields[4]) };
                // Items come in name and raw pairs from the sixth field on. A trailing name
                // without a raw field is dropped.
                for (int i = 5; i + 1 < fields.Length; i += 2)
                {
                    list.ListItems.Add(new DiagnosticsLegacyValueListItem { DisplayName = fields[i] });
                    readings.Add((uint?)OptionalNumber(fields[i + 1]));
                }
                structure.Add(list);
                break;
        }
    }

    LegacyDevice device = new LegacyDevice(displayName, structure, readings);
    // The layout is set before the read and printed again after it, so any change the read makes
    // to it shows in the output.
    device.MemBankLoader.CurrentMemoryLayout = layout;
    DiagnosticsViewModel viewModel = new DiagnosticsViewModel();
    DiagnosticsLegacyDataHandler handler = new DiagnosticsLegacyDataHandler(viewModel, device, device);
    DiagnosticsLegacyScript script = new DiagnosticsLegacyScript(null);
    handler.Script = script;
    handler.ReadNode = new NetworkNode();
    handler.ReadDone += (sender, e) => Console.WriteLine($"Read done: {e.Success} ({e.Message})");
    script.FeatureReceived += (feature, node, result) => Console.WriteLine($"Feature received: {feature} {result}");
    handler.ReadConfiguration();
    Console.WriteLine($"Memory layout: {device.MemBankLoader.CurrentMemoryLayout}");
    Print(viewModel.Values);
}

static int Number(string text)
{
    // Only a lowercase "0x" prefix selects base 16, which Convert.ToInt32 accepts. "0x1F" and "31"
    // both give 31, while "0X1F" throws FormatException.
    return Convert.ToInt32(text, text.StartsWith("0x") ? 16 : 10);
}

static int? OptionalNumber(string text)
{
    return text.Length == 0 ? null : Number(text);
}

static void Print(IEnumerable<DiagnosticsValue> values)
{
    foreach (DiagnosticsValue value in values)
    {
        // Only a single value with a DisplayNameExt gets it appended: a value labelled F with
        // DisplayNameExt 2 prints as "F 2".
        string name = value is SingleDiagnosticsValue { DisplayNameExt: int ext } ? $"{value.DisplayName} {ext}" : value.DisplayName;
        object driverValue = value switch
        {
            SingleDiagnosticsValue single => single.DriverValue,
            TimeDiagnosticsValue time => time.DriverValue,
            BitDiagnosticsValue bit => bit.DriverValue,
            _ => null
        };
        if (value is ListDiagnosticsValue list)
        {
            Console.WriteLine($"{name} ({value.DisplayUnit}):");
            list.ListItems.ForEach(item => Console.WriteLine($"    {item.DisplayName}: {item.DriverValue}"));
        }
        else
        {
            // TrimEnd drops the trailing space left by an empty or null unit. A missing value with
            // unit V prints "Name: - V", and with no unit it prints "Name: -".
            Console.WriteLine($"{name}: {driverValue ?? "-"} {value.DisplayUnit}".TrimEnd());
        }
    }
}
