/*
 * Logical speed sensor that returns the readings of one linked analog sensor, or null while none
 * is linked. A UseForStatistics flag is saved into the base settings dictionary under a
 * speed-specific key. Deserialization leaves the flag untouched when that key is absent.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.Serialization;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.LogicalSpeed
{
	public class LogicalSpeedSensor : LogicalSensor<double>
	{
		public override SensorType SensorType { get { return SensorType.LogicalSpeed; } }
		public AnalogSensor DefiningSensor { get; set; }
		public bool UseForStatistics { get; set; }

		public override Sensor[] LinkedSensors
		{
			// The getter builds a new one-element array each time; its element may be null.
			get { return new[] { DefiningSensor }; }
			set
			{
				// Null or empty input keeps the current link. A non-analog first element sets it
				// to null.
				if (value == null)
					return;
				if (value.Length > 0)
					DefiningSensor = value[0] as AnalogSensor;
			}
		}

		private const string UseForStatisticsKey = "logspeed_useforstat";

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
			// The collection initializer calls Add, so the key must not already exist among the
			// base settings.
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
			// Rounded to one decimal with no unit, so 88.04 displays as "88.0".
			return string.Format("{0:0.0}", value.Value);
		}
	}
}
