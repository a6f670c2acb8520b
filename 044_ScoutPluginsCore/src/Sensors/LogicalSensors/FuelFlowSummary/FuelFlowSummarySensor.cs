/*
 * Logical sensor that passes reads through to one linked analog sensor and formats the result as a
 * fuel-flow figure. GetValue and GetRawValue forward to the linked sensor and return null when
 * none is linked. LinkedSensors is how the link is read and set as an array. The density flag and
 * coefficient are kept in the base class's string settings dictionary under their own keys. They
 * are written next to the base settings and restored only when their keys are present.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using System.Threading;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlowSummary 
{
	public class FuelFlowSummarySensor: LogicalSensor<double>
	{
		public override SensorType SensorType { get { return SensorType.FuelFlowSummary; } }
		public AnalogSensor FuelConsumptionSummarySensor { get; set; }
		
		public bool UseFuelDensity { get; set; }
		public double FuelDensity { get; set; }

		private const string UseDensitySerializationKey = "fuelflowsum_usedens";
		private const string FuelDensitySerializationKey = "fuelflowsum_denscoef";

		public override Sensor[] LinkedSensors
		{
			// Always a one-element array; its element is null while no sensor is linked.
			get { return new[] { FuelConsumptionSummarySensor }; }
			set
			{
				// A null or empty array leaves the current link as it is. A first element that is
				// not an AnalogSensor sets the link to null, because the as cast yields null.
				if (value == null)
					return;
				if (value.Length > 0)
					FuelConsumptionSummarySensor = value[0] as AnalogSensor;
			}
		}

		public override double? GetValue(IDeviceData data)
		{
			if (FuelConsumptionSummarySensor == null) return null;
			return FuelConsumptionSummarySensor.GetValue(data);
		}

		public override double? GetRawValue(IDeviceData data)
		{
			if (FuelConsumptionSummarySensor == null) return null;
			return FuelConsumptionSummarySensor.GetRawValue(data);
		}

		public override IDictionary<string, string> SerializeSettings()
		{
			// Base settings are copied first and the two keys are then added through
			// Dictionary.Add, so a base entry with either key would throw ArgumentException. The
			// density text depends on the current UI culture: 0.85 becomes "0,85" under a
			// comma-decimal culture.
			return new Dictionary<string, string>(base.SerializeSettings())
			{
				{UseDensitySerializationKey, UseFuelDensity.ToString()},
				{FuelDensitySerializationKey, FuelDensity.ToString(Thread.CurrentThread.CurrentUICulture)}
			};
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			base.DeserializeSettings(data);
			if (data == null)
				return;

			// A missing key leaves that property unchanged. Convert.ToBoolean accepts the
			// "True"/"False" text that bool.ToString produces.
			if (data.ContainsKey(UseDensitySerializationKey))
				UseFuelDensity = Convert.ToBoolean(data[UseDensitySerializationKey]);
			if (data.ContainsKey(FuelDensitySerializationKey))
				FuelDensity = ConvertHelper.ParseToDouble(data[FuelDensitySerializationKey]);
		}

		public override string GetDisplayText(double? value)
		{
			// The value is rounded to one decimal and followed by the unit text, so 12.345 shows
			// as "12.3" plus the unit. Null gives an empty string.
			return value == null 
				? string.Empty 
				: string.Format("{0:0.0} {1}", value.Value, Resources.Sensors_FuelFlowMeasureUnit);
		}
	}
}
