// Stand-in for the larger program's DeviceLayerInterface: the selected device, its memory layout
// and the legacy diagnostics structure it fills.
using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace DeviceLayerInterface
{
    public enum MemoryLayoutSwitch
    {
        MemoryLayout1,
        MemoryLayout2
    }

    public class MemBankLoader
    {
        public MemoryLayoutSwitch CurrentMemoryLayout { get; set; }
    }

    public class StatusEventArgs : EventArgs
    {
        public bool Result { get; set; }
    }

    public class DataChangedEventArgs : EventArgs
    {
        public CommunicationMessage CommunicationMessage { get; set; }
    }

    public interface IDeviceLayer
    {
        IDevice SelectedDevice { get; }
        MemBankLoader MemBankLoader { get; }
    }

    public interface IDevice
    {
        string DisplayName { get; }

        event EventHandler<StatusEventArgs> CommInitializationDone;
        event EventHandler<StatusEventArgs> CommFinalizationDone;
        event EventHandler AccessLevelSet;
        event EventHandler<DataChangedEventArgs> DiagnosticsReadDone;

        void InitializeCommunication(ReadWriteStatus status, NetworkNode node, CancellationToken cancellationToken);
        void SetDefaultAccessLevel();
        IList<DiagnosticsLegacyValue> GetDiagnosticsStructure();
        /// <summary>Reads the device's values into the DriverValue fields of the structure.</summary>
        void LoadDiagnosticsValues(IList<DiagnosticsLegacyValue> diagnosticsLegacyValues);
        void FinalizeCommunication();
    }

    public abstract class DiagnosticsLegacyValue
    {
        public string DisplayName { get; set; }
        public string DisplayUnit { get; set; }
    }

    public class SingleDiagnosticsLegacyValue : DiagnosticsLegacyValue
    {
        public string SwName { get; set; }
        public string MathOperator { get; set; }
        public int? AlterationFactor { get; set; }
        public uint? DriverValue { get; set; }
    }

    public class BitCollectionDiagnosticsLegacyValue : DiagnosticsLegacyValue
    {
        public List<BitSingleDiagnosticsLegacyValue> BitValues { get; set; } = new List<BitSingleDiagnosticsLegacyValue>();
    }

    public class BitSingleDiagnosticsLegacyValue
    {
        public string DisplayName { get; set; }
        /// <summary>1-based bit of DriverValue.</summary>
        public int? DisplayBit { get; set; }
        public uint? DriverValue { get; set; }
    }

    public class ListDiagnosticsLegacyValue : DiagnosticsLegacyValue
    {
        public string MathOperator { get; set; }
        public int? AlterationFactor { get; set; }
        public List<DiagnosticsLegacyValueListItem> ListItems { get; set; } = new List<DiagnosticsLegacyValueListItem>();
    }

    public class DiagnosticsLegacyValueListItem
    {
        public string DisplayName { get; set; }
        public uint? DriverValue { get; set; }
    }
}
