/*
 * Reads LED-driver diagnostics from memory bank 9984 of a network node and turns the raw replies
 * into named single values and bit flags. ReadSpecificDiagnostics queues three reads. Each read
 * passes a bank, a start offset, a length and a handler to ReadMemoryBank. The handler picks the
 * decoding by the reply's Addr and appends to SingleDiagnosticsValues or BitDiagnosticsValues. V2
 * keeps V1's voltage and current reads but shifts the other fields, reads driver temperature as
 * one offset byte, decodes an extra flag byte, and falls back to V1's handler for addresses it
 * does not match.
 */
namespace FeatureDiagnostics
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using CommLayer;
	using CommLayerInterface;
	using NetworkLayout;
	using Utility;
	using Utility.Types;

	public class DiagnosticsLedSubset2ScriptV1 : DiagnosticsScript
	{
		/// <summary>
		/// Offsets below are inside this bank, and a two-byte field also takes the next byte:
		/// voltage spans 4–5, current 6–7, driver temperature 8–9, module temperature 10–11 and the
		/// status word 13–14.
		/// </summary>
		private const ushort DIAGNOSTICS_MB = 9984;
		private const byte LED_VOLTAGE_ADDR = 4;
		private const byte LED_CURRENT_ADDR = 6;
		private const byte DRIVER_TEMPERATURE_ADDR = 8;
		private const byte MODULE_TEMPERATURE_ADDR = 10;
		private const byte MODULE_DIMLEVEL_ADDR = 12;
		private const byte DIAGNOSTIC_STATUS_ADDR = 13;
		private const byte ONE_BYTE = 1;
		private const byte TWO_BYTES = 2;

		/// <summary>
		/// Nullable NTC parameters from the caller, used only for the driver temperature
		/// conversion; the module temperature uses LedModuleBeta and LedModuleR instead.
		/// </summary>
		private readonly int? _beta;
		private readonly int? _resistance;

		public DiagnosticsLedSubset2ScriptV1(ICommunicationManager commManager, int? beta, int? resistance,
											 CancellationToken cancellationToken = null)
			: base(commManager, cancellationToken)
		{
			_beta = beta;
			_resistance = resistance;
		}

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>
            {
                DIAGNOSTICS_MB
            };
        }

		protected override void ReadSpecificDiagnostics(NetworkNode node)
		{
			// The three reads are handed to QueueActions in this order: NTC characteristics,
			// single values, then status bits.
			var actions = new List<Action>
			{
				() => ReadNtcCharaceristics(node),
				() => ReadSingleValues(node),
				() => ReadBitValues(node)
			};

			QueueActions(actions, FeatureSet.DiagnosticsLed.Values, ReadWriteStatus.Go, node);
		}

		protected virtual void ReadSingleValues(NetworkNode node)
		{
			ReadLedVoltage(node);
			ReadLedCurrent(node);
			ReadDriverTemperature(node);
			ReadModuleTemperature(node);
			ReadModuleDimLevel(node);
		}

		protected void ReadLedVoltage(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, LED_VOLTAGE_ADDR, TWO_BYTES, HandleSingleValuesData, node);
		}

		protected void ReadLedCurrent(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, LED_CURRENT_ADDR, TWO_BYTES, HandleSingleValuesData, node);
		}

		protected virtual void ReadDriverTemperature(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, DRIVER_TEMPERATURE_ADDR, TWO_BYTES, HandleSingleValuesData, node);
		}

		protected virtual void ReadModuleTemperature(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, MODULE_TEMPERATURE_ADDR, TWO_BYTES, HandleSingleValuesData, node);
		}

		protected virtual void ReadModuleDimLevel(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, MODULE_DIMLEVEL_ADDR, ONE_BYTE, HandleSingleValuesData, node);
		}

		protected virtual void ReadBitValues(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, DIAGNOSTIC_STATUS_ADDR, TWO_BYTES, HandleBitValuesData, node);
		}

		protected virtual void HandleSingleValuesData(CommunicationMessage message)
		{
			// Dispatch relies on the reply's Addr equalling the offset used in the request, so a
			// new field needs both a read method and a matching case here; an address with no case
			// adds nothing.
			switch (message.Addr)
			{
				case LED_VOLTAGE_ADDR:
					// Two-byte fields are big-endian: Data {0x01, 0x2C} gives 0x012C = 300.
					SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
					{
						DisplayName = DiagnosticsTextResource.LedModuleVoltage,
						DisplayUnit = DiagnosticsTextResource.Unit.Volts,
						DriverValue = (message.Data[0] << 8 | message.Data[1])
					});
					break;
				case LED_CURRENT_ADDR:
					SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
					{
						DisplayName = DiagnosticsTextResource.LedModuleCurrent,
						DisplayUnit = DiagnosticsTextResource.Unit.MilliAmps,
						DriverValue = (message.Data[0] << 8 | message.Data[1])
					});
					break;
				case DRIVER_TEMPERATURE_ADDR:
					// The raw 16-bit NTC reading is converted to degrees with the caller's beta
					// and resistance.
					var driverNtc = message.Data[0] << 8 | message.Data[1];
					SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
					{
						DisplayName = DiagnosticsTextResource.DriverTemperature,
						DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
						DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(driverNtc, _beta, _resistance)
					});
					break;
				case MODULE_TEMPERATURE_ADDR:
					var moduleNtc = message.Data[0] << 8 | message.Data[1];
					SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
					{
						DisplayName = DiagnosticsTextResource.LedModuleTemperature,
						DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
						DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(moduleNtc, LedModuleBeta, LedModuleR)
					});
					break;
				// Dim level is requested as one byte, so only Data[0] is used.
				case MODULE_DIMLEVEL_ADDR:
					SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
					{
						DisplayName = DiagnosticsTextResource.LedModuleDimLevel,
						DisplayUnit = DiagnosticsTextResource.Unit.Percent,
						DriverValue = message.Data[0]
					});
					break;
			}
		}

		protected virtual void HandleBitValuesData(CommunicationMessage message)
		{
			// Only the second byte of the two-byte status read is decoded here; V2 also decodes
			// the first byte.
			var data = message.Data[1];
			// BitArray numbers bits from the least significant bit, so data 0x05 sets bits[0]
			// (short circuit) and bits[2] (module NTC missing) and leaves the other six false.
			var bits = new BitArray(new[] { data });

			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.ShortCircuit,
				DriverValue = bits[0]
			});
			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.OpenCircuit,
				DriverValue = bits[1]
			});
			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.ModuleNtcMissing,
				DriverValue = bits[2]
			});
			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.ModuleLightReductionActive,
				DriverValue = bits[3]
			});
			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.ModuleTemperatureTooHigh,
				DriverValue = bits[4]
			});
			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.MainsTooHigh,
				DriverValue = bits[5]
			});
			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.MainsTooLow,
				DriverValue = bits[6]
			});
			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.StartFadeUpActive,
				DriverValue = bits[7]
			});
		}
	}

	public class DiagnosticsLedSubset2ScriptV2 : DiagnosticsLedSubset2ScriptV1
	{
		/// <summary>
		/// V1's constants are private, so V2 redeclares those it needs. In this layout module
		/// temperature spans 9–10, dim level is 11 and status spans 12–13, while voltage and
		/// current keep V1's offsets 4 and 6.
		/// </summary>
		private const ushort DIAGNOSTICS_MB = 9984;
		private const byte DRIVER_TEMPERATURE_ADDR = 8;
		private const byte MODULE_TEMPERATURE_ADDR = 9;
		private const byte MODULE_DIMLEVEL_ADDR = 11;
		private const byte DIAGNOSTIC_STATUS_ADDR = 12;
		private const int DRIVER_TEMPERATURE_CALCULATION = 55;
		private const byte ONE_BYTE = 1;
		private const byte TWO_BYTES = 2;

		public DiagnosticsLedSubset2ScriptV2(ICommunicationManager commManager, int? beta, int? resistance,
											 CancellationToken cancellationToken = null)
			: base(commManager, beta, resistance, cancellationToken)
		{
		}

		/// <summary>
		/// The read methods are virtual, so these calls reach V2's driver temperature, module
		/// temperature and dim level reads and V1's voltage and current reads.
		/// </summary>
		protected override void ReadSingleValues(NetworkNode node)
		{
			ReadLedVoltage(node);
			ReadLedCurrent(node);
			ReadDriverTemperature(node);
			ReadModuleTemperature(node);
			ReadModuleDimLevel(node);
		}

		protected override void ReadDriverTemperature(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, DRIVER_TEMPERATURE_ADDR, ONE_BYTE, HandleSingleValuesData, node);
		}

		protected override void ReadModuleTemperature(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, MODULE_TEMPERATURE_ADDR, TWO_BYTES, HandleSingleValuesData, node);
		}

		protected override void ReadModuleDimLevel(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, MODULE_DIMLEVEL_ADDR, ONE_BYTE, HandleSingleValuesData, node);
		}

		protected override void ReadBitValues(NetworkNode node)
		{
			ReadMemoryBank(DIAGNOSTICS_MB, DIAGNOSTIC_STATUS_ADDR, TWO_BYTES, HandleBitValuesData, node);
		}

		protected override void HandleSingleValuesData(CommunicationMessage message)
		{
			switch (message.Addr)
			{
				// Driver temperature is one byte minus a fixed 55: raw 80 gives 25 °C, and a raw
				// value below 55 gives a negative temperature.
				case DRIVER_TEMPERATURE_ADDR:
					SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
					{
						DisplayName = DiagnosticsTextResource.DriverTemperature,
						DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
						DriverValue = message.Data[0] - DRIVER_TEMPERATURE_CALCULATION
					});
					break;
				case MODULE_TEMPERATURE_ADDR:
					// Module temperature is still a big-endian NTC reading, starting one byte
					// earlier than in V1.
					var moduleNtc = ((message.Data[0] << 8) | message.Data[1]);
					SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
					{
						DisplayName = DiagnosticsTextResource.LedModuleTemperature,
						DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,

						DriverValue = DiagnosticsUtility.TemperatureFromNtcCharaceristics(moduleNtc, LedModuleBeta, LedModuleR)

					});
					break;
				case MODULE_DIMLEVEL_ADDR:
					SingleDiagnosticsValues.Add(new SingleDiagnosticsValue()
					{
						DisplayName = DiagnosticsTextResource.LedModuleDimLevel,
						DisplayUnit = DiagnosticsTextResource.Unit.Percent,
						DriverValue = message.Data[0]
					});
					break;
				// Voltage (4) and current (6) replies reach this branch and are decoded by V1's
				// cases.
				default:
					base.HandleSingleValuesData(message);
					break;
			}
		}


		protected override void HandleBitValuesData(CommunicationMessage message)
		{
			// The base call runs first and adds the eight flags from Data[1], so the driver light
			// reduction flag is appended ninth.
			base.HandleBitValuesData(message);
			var flags = message.Data[0];
			// Only bit 0, the least significant bit of Data[0], is read.
			var bits = new BitArray(new[] { flags });
			BitDiagnosticsValues.Add(new BitDiagnosticsValue()
			{
				DisplayName = DiagnosticsTextResource.DriverLightReductionActive,
				DriverValue = bits[0]
			});
		}


	}
}
