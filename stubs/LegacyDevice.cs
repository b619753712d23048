// Stand-in for a legacy device behind the device layer: it raises each event in turn as it is
// called, and its read fills the diagnostics structure with the raw readings it holds.
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace Stubs
{
    public class LegacyDevice : IDeviceLayer, IDevice, ICommunicationLayer
    {
        private readonly IList<DiagnosticsLegacyValue> _structure;
        private readonly IList<uint?> _readings;
        private readonly bool _failRead;

        /// <param name="structure">The diagnostics structure; may be null.</param>
        /// <param name="readings">Raw readings in the order of the structure's DriverValue fields.</param>
        /// <param name="failRead">Whether the diagnostics read fails.</param>
        public LegacyDevice(string displayName, IList<DiagnosticsLegacyValue> structure, IList<uint?> readings, bool failRead = false)
        {
            DisplayName = displayName;
            _structure = structure;
            _readings = readings;
            _failRead = failRead;
        }

        public string DisplayName { get; }
        public IDevice SelectedDevice => this;
        public MemBankLoader MemBankLoader { get; } = new MemBankLoader();

        public event EventHandler<StatusEventArgs> CommInitializationDone;
        public event EventHandler<StatusEventArgs> CommFinalizationDone;
        public event EventHandler AccessLevelSet;
        public event EventHandler<DataChangedEventArgs> DiagnosticsReadDone;

        public void InitializeCommunication(ReadWriteStatus status, NetworkNode node, CancellationToken cancellationToken)
        {
            CommInitializationDone?.Invoke(this, new StatusEventArgs { Result = true });
        }

        public void SetDefaultAccessLevel()
        {
            AccessLevelSet?.Invoke(this, EventArgs.Empty);
        }

        public IList<DiagnosticsLegacyValue> GetDiagnosticsStructure()
        {
            return _structure;
        }

        public void LoadDiagnosticsValues(IList<DiagnosticsLegacyValue> diagnosticsLegacyValues)
        {
            if (!_failRead)
            {
                int next = 0;
                Func<uint?> read = () => next < _readings.Count ? _readings[next++] : null;
                foreach (DiagnosticsLegacyValue value in diagnosticsLegacyValues)
                {
                    if (value is SingleDiagnosticsLegacyValue single)
                        single.DriverValue = read();
                    if (value is BitCollectionDiagnosticsLegacyValue bits)
                        bits.BitValues.ForEach(bit => bit.DriverValue = read());
                    if (value is ListDiagnosticsLegacyValue list)
                        list.ListItems.ForEach(item => item.DriverValue = read());
                }
            }
            DiagnosticsReadDone?.Invoke(this, new DataChangedEventArgs { CommunicationMessage = new CommunicationMessage { Result = _failRead ? Success.Error : Success.Ok } });
        }

        public void FinalizeCommunication()
        {
            CommFinalizationDone?.Invoke(this, new StatusEventArgs { Result = true });
        }

        /// <summary>The device counts no traffic.</summary>
        public void TrackStart()
        {
        }

        public void TrackStopCounting()
        {
        }
    }
}
