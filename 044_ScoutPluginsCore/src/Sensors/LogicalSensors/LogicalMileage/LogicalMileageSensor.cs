/*
 * Logical mileage sensor that forwards value and raw-value reads to one linked analog sensor,
 * giving null when none is linked. The UseForStatistics flag is stored in the settings dictionary
 * under its own key next to the base settings. It is restored only when that key is present.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.Serialization;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.LogicalMileage
{
	public class LogicalMileageSensor : LogicalSensor<double>
	{
		public override SensorType SensorType { get { return SensorType.LogicalMileage; } }
		public AnalogSensor DefiningSensor { get; set; }
		public bool UseForStatistics { get; set; }

		public override Sensor[] LinkedSensors
		{
			// One-element array whose element is null when no sensor is linked.
			get { return new[] { DefiningSensor }; }
			set
			{
				// A null or empty array is ignored. A first element that is not analog clears the
				// link through the as cast.
				if (value == null)
					return;
				if (value.Length > 0)
					DefiningSensor = value[0] as AnalogSensor;
			}
		}

		private const string UseForStatisticsKey = "logmilg_useforstat";

		public override double? GetValue(IDeviceData data)
		{
			return DefiningSensor?.GetValue(data);
		}

		public override double? GetRawValue(IDeviceData data)
		{
			return DefiningSensor?.GetRawValue(data);
		}

		public override IDictionary<string, string> SerializeSettings()
		{
			// Entries are added with Dictionary.Add, so a base setting with the same key would
			// throw ArgumentException.
			return new Dictionary<string, string>(base.SerializeSettings())
			{
				{UseForStatisticsKey, UseForStatistics.ToString()}
			};
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			base.DeserializeSettings(data);
			if (data == null)
				return;

			if (data.ContainsKey(UseForStatisticsKey))
				UseForStatistics = Convert.ToBoolean(data[UseForStatisticsKey]);
		}

		public override string GetDisplayText(double? value)
		{
			if (value == null)
				return string.Empty;
			// One decimal and no unit: 1234.56 shows as "1234.6".
			return string.Format("{0:0.0}", value.Value);
		}
	}
}
