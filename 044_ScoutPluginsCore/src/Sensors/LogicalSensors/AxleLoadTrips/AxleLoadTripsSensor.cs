/*
 * Turns the analog axle-load reading of a linked double sensor into an on/off value. It is true
 * inside the inclusive lower–upper range, false outside it, and null when the linked sensor, its
 * reading or either bound is missing. GetValue and GetRawValue read the processed or raw value of
 * that sensor, and both pass through DiscretizeAnalogValue. The two bounds are saved and restored
 * through the settings dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Scout.Infrastructure;
using Resources = Scout.Plugins.Core.Properties.Resources;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.AxleLoadTrips
{
	/// <summary>
	/// Датчик рейсов перегрузов.
	/// </summary>
	public class AxleLoadTripsSensor : Sensors.Base.LogicalSensor<bool>
	{
		/// <summary>
		/// Keys under which the bounds are stored, alongside the base settings.
		/// </summary>
		private const string AnalogRangeLowerThresholdKey = "alts_arange_from";
		private const string AnalogRangeUpperThresholdKey = "alts_arange_to";

		/// <summary>
		/// Датчик порогового значения аналогового нагрузки на ось.
		/// </summary>
		public Sensors.Base.Sensor<double> DefiningSensor { get; set; }

		/// <summary>
		/// Нижний порог диапазона аналоговой нагрузки на ось.
		/// </summary>
		public double? AnalogRangeLowerThreshold { get; set; }

		/// <summary>
		/// Верхний порог диапазона аналоговой нагрузки на ось.
		/// </summary>
		public double? AnalogRangeUpperThreshold { get; set; }

		public override SensorType SensorType
		{
			get
			{
				return SensorType.AxleLoadTrips;
			}
		}

		public override bool? GetValue(Devices.IDeviceData data)
		{
			var defSensor = DefiningSensor;
			if (defSensor == null)
			{
				return null;
			}
			var analogValue = defSensor.GetValue(data);
			return DiscretizeAnalogValue(analogValue);
		}

		public override bool? GetRawValue(Devices.IDeviceData data)
		{
			var defSensor = DefiningSensor;
			if (defSensor == null)
			{
				return null;
			}
			var analogValue = defSensor.GetRawValue(data);
			return DiscretizeAnalogValue(analogValue);
		}

		public override string GetDisplayText(bool? value)
		{
			if (true.Equals(value))
			{
				return Resources.DiscreteSensor_OnText;
			}
			else if (false.Equals(value))
			{
				return Resources.DiscreteSensor_OffText;
			}
			else
			{
				return base.GetDisplayText(value);
			}
		}

		public override IDictionary<string, string> SerializeSettings()
		{
			var settings = new Dictionary<string, string>(base.SerializeSettings());

			if (AnalogRangeLowerThreshold.HasValue)
			{
				// Invariant culture keeps the decimal point independent of the machine's locale.
				settings[AnalogRangeLowerThresholdKey] = AnalogRangeLowerThreshold.Value.ToString(CultureInfo.InvariantCulture);
			}

			if (AnalogRangeUpperThreshold.HasValue)
			{
				settings[AnalogRangeUpperThresholdKey] = AnalogRangeUpperThreshold.Value.ToString(CultureInfo.InvariantCulture);
			}

			return settings;
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			base.DeserializeSettings(data);

			if (data == null)
			{
				return;
			}

			double value;

			// A missing or unparsable key leaves the current bound unchanged instead of clearing
			// it.
			if (data.ContainsKey(AnalogRangeLowerThresholdKey) && ConvertHelper.TryParseToDouble(data[AnalogRangeLowerThresholdKey], out value))
			{
				AnalogRangeLowerThreshold = value;
			}

			if (data.ContainsKey(AnalogRangeUpperThresholdKey) && ConvertHelper.TryParseToDouble(data[AnalogRangeUpperThresholdKey], out value))
			{
				AnalogRangeUpperThreshold = value;
			}
		}

		public override Sensors.Base.Sensor[] LinkedSensors
		{
			get
			{
				// Always returns one element, even when DefiningSensor is null.
				return new Sensors.Base.Sensor[] { DefiningSensor };
			}
			set
			{
				if (value == null || value.Length == 0)
					return;

				// Only the first linked sensor is used. A sensor that is not of double type sets
				// DefiningSensor to null.
				DefiningSensor = value[0] as Sensors.Base.Sensor<double>;
			}
		}

		private bool? DiscretizeAnalogValue(double? analogValue)
		{
			if (analogValue == null)
			{
				return null;
			}

			var lowerThreshold = AnalogRangeLowerThreshold;
			var upperThreshold = AnalogRangeUpperThreshold;
			if (lowerThreshold == null || upperThreshold == null)
			{
				return null;
			}

			// Reversed bounds, such as lower 12 and upper 10, yield null rather than an empty
			// range.
			if (lowerThreshold > upperThreshold)
			{
				return null;
			}

			// Both ends are inclusive: with bounds 5 and 10, readings of 5 and 10 give true and
			// 10.1 gives false.
			return lowerThreshold <= analogValue && analogValue <= upperThreshold;
		}
	}
}
