/*
 * Reads diagnostic values from the selected device through a chain of device events and turns them
 * into entries for the diagnostics view model. ReadConfiguration resets the status flag, forces
 * memory layout 1, loads the value structure and starts communication initialization. Each event
 * handler removes itself and starts the next step: access level, diagnostics read, then
 * communication finalization. The finalization handler converts the structure, whose entries use
 * CalculateDisplayValue to apply operator strings or a LIN function to raw values, and calls
 * OnSignalDone. OnSignalDone raises ReadDone and notifies a DiagnosticsLegacyScript.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using Utility;
using Success = FeatureGenerics.Success;

namespace FeatureDiagnostics
{
    [Obsolete("Legacy diagnostics")]
    public class DiagnosticsLegacyDataHandler : FeatureDataHandlerBase, IDiagnosticsDataHandler
    {

        private readonly IDeviceLayer _deviceLayer;
        private readonly CommLayer.ICommunicationLayer _communicationLayer;
        /// <summary>
        /// The same list instance is loaded here, handed to LoadDiagnosticsValues and later
        /// converted by CreateDiagnosticsValues, so the conversion sees whatever the device stored
        /// in these entries.
        /// </summary>
        private IList<DiagnosticsLegacyValue> _diagnosticsLegacyValues;
        /// <summary>
        /// Holds the combined read result. It is set to true at the start of each read and ANDed
        /// with the diagnostics read result, and the final outcome also needs the finalization
        /// result.
        /// </summary>
        private bool _communicationStatus;

		public event EventHandler<ResultEventArgs> ReadDone;
		public DiagnosticsViewModel DiagnosticsViewModel { get { return (DiagnosticsViewModel)this.TempModel; } }
		public int ScriptVersion { get; }

        public DiagnosticsLegacyDataHandler(DiagnosticsViewModel viewModel, IDeviceLayer deviceLayer, CommLayer.ICommunicationLayer communicationLayer)
            : base(viewModel, FeatureSet.Diagnostics)
        {
            ScriptVersion = 0;
            _deviceLayer = deviceLayer;
            _communicationLayer = communicationLayer;
        }

        /// <summary>
        /// Checks run in a fixed order. A null value gives null, and an empty operator returns the
        /// value unchanged. A "LUT:" operator is handled before the alteration check, so it works
        /// without an alteration. The arithmetic operators need an alteration: "*" with 12 and 3
        /// gives 36, and "/" or ":" divide as integers, so 7 with 2 gives 3. An unknown operator
        /// returns the raw value.
        /// </summary>
        public static int? CalculateDisplayValue(string mathOperator, int? value, int? alteration)
        {
            if (value == null)
                return null;

            var val = value.Value;

            if (string.IsNullOrEmpty(mathOperator))
                return value;

            // The prefix is cut off, so "LUT:LIN&10?2" is passed on as "LIN&10?2".
            if (mathOperator.StartsWith("LUT:"))
                return CalculateValueFromFunction(mathOperator.Remove(0, "LUT:".Length), val);

            if (alteration == null)
                return value;

            var alt = alteration.Value;
            if (mathOperator == "+")
                return val + alt;

            if (mathOperator == "-")
                return val - alt;

            if (mathOperator == "*")
                return val * alt;

            if (mathOperator == "/" || mathOperator == ":")
                return val / alt;

            return val;
        }

        /// <summary>
        /// Splits the text at '&amp;' into a function name and an argument string, then splits the
        /// arguments at '?'. Only "LIN" is evaluated; any other name returns the raw value.
        /// </summary>
        private static int? CalculateValueFromFunction(string func, int val)
        {
            var s = func.Split(new[] { '&' });
            if (s.Length < 1)
                return val;

            var functionName = s[0];
            var arguments = string.Empty;
            if (s.Length > 1)
            {
                arguments = s[1];
            }

            // Without an '&' the arguments stay empty, so this split yields one empty element and
            // the two-argument check below returns the raw value.
            var splitArguments = arguments.Split(new[] { '?' });

            if (functionName != "LIN")
                return val;

            // Raw values 0 and 65535 give null, so no temperature is shown for them.
            if (val == 65535 || val == 0)
                return null;

            if (splitArguments.Length != 2)
                return val;

            // int.Parse throws FormatException if either argument is not a whole number.
            var a = int.Parse(splitArguments[0]);
            var div = int.Parse(splitArguments[1]);
            // Example: "LIN&10?2" with raw 100 gives a=10 and div=2, so ResistanceToTemperature
            // receives resistance 1600, div 2 and a 10.
            var resistance = val * 16;
            return Calculation.ResistanceToTemperature(resistance, div, a, 0);
        }

		public override void HandleFeatureDataReceived(string featureName)
		{
		}

		public override void ReadConfiguration()
        {
			ExecuteReadWriteFunction(() => { }, FeatureSet.Diagnostics.FeatureId);

			// Reset before every read so a failure from an earlier read does not carry over.
			_communicationStatus = true;
			// A device left in layout 2 is switched to layout 1 before the structure is loaded and
			// read.
			if (_deviceLayer.MemBankLoader.CurrentMemoryLayout == MemoryLayoutSwitch.MemoryLayout2)
				_deviceLayer.MemBankLoader.CurrentMemoryLayout = MemoryLayoutSwitch.MemoryLayout1;

			LoadDiagnosticsStructure();
			// Subscribing before InitializeCommunication means a completion raised during that
			// call is not missed.
			_deviceLayer.SelectedDevice.CommInitializationDone += SelectedDevice_CommInitializationDone;
			_deviceLayer.SelectedDevice.InitializeCommunication(ReadWriteStatus.Read, null, null);
		}

		private void OnSignalDone(Success success)
		{
			// Ok and Canceled both get the OK message. Any other result gets the
			// communication-failure text.
			var eventArgs =
				new ResultEventArgs
					{
						Success = success,
						Message =
							(success == Success.Ok) || (success == Success.Canceled)
								? FeatureGenericStrings.DataHandler_Ok
								: FeatureGenericStrings.DataHandler_Error_CommunicationFailure
					};
			ReadDone?.Invoke(this, eventArgs);

			if (Script is DiagnosticsLegacyScript script)
			{
				// The script receives true only for Ok, so a canceled read is reported to it as
				// not received.
				script.InvokeFeatureReceived(FeatureSet.Diagnostics.FeatureId, ReadNode, success == Success.Ok);
			}
		}

		private void SelectedDevice_CommInitializationDone(object sender, StatusEventArgs eventArgs)
		{
			// Removing the handler first keeps later reads from stacking handlers and running the
			// chain more than once.
			_deviceLayer.SelectedDevice.CommInitializationDone -= SelectedDevice_CommInitializationDone;
			ReadDiagnosticsValues();
		}

		private void LoadDiagnosticsStructure()
		{
            // GetDiagnosticsStructure may return null; ReadDiagnosticsValues checks for that and
            // ends the read with Error.
            _diagnosticsLegacyValues = _deviceLayer.SelectedDevice == null ? new List<DiagnosticsLegacyValue>() : _deviceLayer.SelectedDevice.GetDiagnosticsStructure();
		}

		private void ReadDiagnosticsValues()
        {
            // If the structure or the device is missing, the chain ends here with Error, without
            // setting the access level or finalizing communication.
            if (_diagnosticsLegacyValues != null && _deviceLayer.SelectedDevice != null)
                SetAccessLevel();
            else
                OnSignalDone(Success.Error);
        }

        private void SetAccessLevel()
        {
            _deviceLayer.SelectedDevice.AccessLevelSet += SelectedDevice_AccessLevelSet;
            _deviceLayer.SelectedDevice.SetDefaultAccessLevel();
        }

		void SelectedDevice_AccessLevelSet(object sender, EventArgs e)
		{
			_deviceLayer.SelectedDevice.AccessLevelSet -= SelectedDevice_AccessLevelSet;
			// TrackStart and TrackStopCounting bracket the LoadDiagnosticsValues call.
			_communicationLayer.TrackStart();
			_deviceLayer.SelectedDevice.DiagnosticsReadDone += SelectedDevice_DiagnosticsReadDone;
			_deviceLayer.SelectedDevice.LoadDiagnosticsValues(_diagnosticsLegacyValues);
			_communicationLayer.TrackStopCounting();
		}

		void SelectedDevice_DiagnosticsReadDone(object sender, DataChangedEventArgs e)
		{
			_deviceLayer.SelectedDevice.DiagnosticsReadDone -= SelectedDevice_DiagnosticsReadDone;
			_deviceLayer.SelectedDevice.CommFinalizationDone += SelectedDevice_CommFinalizationDone;
			// The AND keeps the flag false once any step has failed.
			_communicationStatus = _communicationStatus && e.CommunicationMessage.Result == CommLayerInterface.Success.Ok;
			// Finalization runs even after a failed read. Success is decided only in the
			// finalization handler.
			_deviceLayer.SelectedDevice.FinalizeCommunication();
		}

		void SelectedDevice_CommFinalizationDone(object sender, StatusEventArgs eventArgs)
		{
			_deviceLayer.SelectedDevice.CommFinalizationDone -= SelectedDevice_CommFinalizationDone;

			var viewModel = DiagnosticsViewModel;
			// Values are built and assigned even when the read failed, so the view shows whatever
			// the entries hold.
			var values = CreateDiagnosticsValues(_diagnosticsLegacyValues);
			viewModel.Values = values;

			// Both the finalization result and the accumulated read status must be true for Ok.
			var success = eventArgs.Result && _communicationStatus ? Success.Ok : Success.Error;
			OnSignalDone(success);
		}

        /// <summary>
        /// Output order is plain single values, then the two on-time entries as time values, then
        /// bit values, then lists. Entries of any other type are left out.
        /// </summary>
        private IList<DiagnosticsValue> CreateDiagnosticsValues(IList<DiagnosticsLegacyValue> diagnosticsLegacyValues)
        {
            var diagnosticsValues = new List<DiagnosticsValue>();

            CreateSingleDiagnosticsValues(diagnosticsLegacyValues.OfType<SingleDiagnosticsLegacyValue>().Where(x => x.DisplayName != DiagnosticsTextResource.SystemOnTime && x.DisplayName != DiagnosticsTextResource.ModuleOnTime), ref diagnosticsValues);
            CreateTimeDiagnosticsValues(diagnosticsLegacyValues.OfType<SingleDiagnosticsLegacyValue>().Where(x => x.DisplayName == DiagnosticsTextResource.SystemOnTime || x.DisplayName == DiagnosticsTextResource.ModuleOnTime), ref diagnosticsValues);
            CreateBitDiagnosticsValues(diagnosticsLegacyValues.OfType<BitCollectionDiagnosticsLegacyValue>(), ref diagnosticsValues);
            CreateListDiagnosticsValues(diagnosticsLegacyValues.OfType<ListDiagnosticsLegacyValue>(), ref diagnosticsValues);

            return diagnosticsValues;
        }

        private void CreateSingleDiagnosticsValues(IEnumerable<SingleDiagnosticsLegacyValue> singleDiagnosticsLegacyValues, ref List<DiagnosticsValue> diagnosticsValues)
        {
            foreach (var singleDiagnosticsLegacyValue in singleDiagnosticsLegacyValues)
            {
                var diagnosticsValue = new SingleDiagnosticsValue { DisplayUnit = singleDiagnosticsLegacyValue.DisplayUnit, DisplayName = singleDiagnosticsLegacyValue.DisplayName };

                // For a device whose name contains "TCM" and an entry with an empty SwName,
                // results below 53 are shown as null. For example, 40 gives null and 60 stays 60.
                // A null raw value leaves DriverValue unset.
                if (singleDiagnosticsLegacyValue.SwName == "" && _deviceLayer.SelectedDevice.DisplayName.Contains("TCM"))
                {
                    if (singleDiagnosticsLegacyValue.DriverValue != null)
                    {
                        var displayValue = CalculateDisplayValue(singleDiagnosticsLegacyValue.MathOperator, (int?)singleDiagnosticsLegacyValue.DriverValue, singleDiagnosticsLegacyValue.AlterationFactor);
                        diagnosticsValue.DriverValue = displayValue == null || displayValue >= 53 ? displayValue : null;
                    }
                }
                else
                {
                    var displayValue = CalculateDisplayValue(singleDiagnosticsLegacyValue.MathOperator, (int?)singleDiagnosticsLegacyValue.DriverValue, singleDiagnosticsLegacyValue.AlterationFactor);
                    diagnosticsValue.DriverValue = displayValue;
                }

                diagnosticsValues.Add(diagnosticsValue);
            }
        }

        private void CreateTimeDiagnosticsValues(IEnumerable<SingleDiagnosticsLegacyValue> singleDiagnosticsLegacyValues, ref List<DiagnosticsValue> diagnosticsValues)
        {
            foreach (var singleDiagnosticsLegacyValue in singleDiagnosticsLegacyValues)
            {
                var diagnosticsValue = new TimeDiagnosticsValue { DisplayName = singleDiagnosticsLegacyValue.DisplayName, DisplayUnit = singleDiagnosticsLegacyValue.DisplayUnit };
                var displayValue = CalculateDisplayValue(singleDiagnosticsLegacyValue.MathOperator, (int?)singleDiagnosticsLegacyValue.DriverValue, singleDiagnosticsLegacyValue.AlterationFactor);
                diagnosticsValue.DriverValue = (uint?)displayValue;
                diagnosticsValues.Add(diagnosticsValue);
            }
        }

        private void CreateBitDiagnosticsValues(IEnumerable<BitCollectionDiagnosticsLegacyValue> bitCollectionDiagnosticsLegacyValues, ref List<DiagnosticsValue> diagnosticsValues)
        {
            foreach (var bitCollectionDiagnosticsLegacyValue in bitCollectionDiagnosticsLegacyValues)
            {
                // Each bit of a collection becomes its own entry, sharing the collection's display
                // unit.
                foreach (var bitSingleDiagnosticsLegacyValue in bitCollectionDiagnosticsLegacyValue.BitValues)
                {
                    var diagnosticsValue = new BitDiagnosticsValue { DisplayName = bitSingleDiagnosticsLegacyValue.DisplayName, DisplayUnit = bitCollectionDiagnosticsLegacyValue.DisplayUnit };

                    if (bitSingleDiagnosticsLegacyValue.DisplayBit != null && bitSingleDiagnosticsLegacyValue.DriverValue != null)
                    {
                        var result = new byte[1];
                        // Only the low byte of the raw value is kept. For example, 0x105 becomes
                        // 0x05.
                        result[0] = (byte)(bitSingleDiagnosticsLegacyValue.DriverValue.Value);
                        var bitArray = new BitArray(result);
                        // DisplayBit counts from 1, and BitArray index 0 is the least significant
                        // bit. With raw 5 and DisplayBit 3, index 2 is read, giving true. A
                        // DisplayBit outside 1 to 8 makes Get throw ArgumentOutOfRangeException.
                        diagnosticsValue.DriverValue = bitArray.Get(bitSingleDiagnosticsLegacyValue.DisplayBit.Value - 1);
                    }

                    // The entry is added even when the bit or value is missing, leaving
                    // DriverValue at its default.
                    diagnosticsValues.Add(diagnosticsValue);
                }
            }
        }

        private void CreateListDiagnosticsValues(IEnumerable<ListDiagnosticsLegacyValue> listDiagnosticsLegacyValues, ref List<DiagnosticsValue> diagnosticsValues)
        {
            foreach (var listDiagnosticsLegacyValue in listDiagnosticsLegacyValues)
            {
                var diagnosticsValue = new ListDiagnosticsValue { DisplayName = listDiagnosticsLegacyValue.DisplayName, DisplayUnit = listDiagnosticsLegacyValue.DisplayUnit, ListItems = new List<DiagnosticsValueListItem>() };
                foreach (var listItem in listDiagnosticsLegacyValue.ListItems)
                {
                    var diagnosticsValueListItem = new DiagnosticsValueListItem { DisplayName = listItem.DisplayName };
                    // Every item uses the operator and alteration of its list rather than values
                    // of its own.
                    var displayValue = CalculateDisplayValue(listDiagnosticsLegacyValue.MathOperator, (int?)listItem.DriverValue, listDiagnosticsLegacyValue.AlterationFactor);
                    // A null result is shown as 0, so list items never carry null.
                    diagnosticsValueListItem.DriverValue = displayValue ?? 0;
                    diagnosticsValue.ListItems.Add(diagnosticsValueListItem);
                }

                diagnosticsValues.Add(diagnosticsValue);
            }
        }
    }
}
