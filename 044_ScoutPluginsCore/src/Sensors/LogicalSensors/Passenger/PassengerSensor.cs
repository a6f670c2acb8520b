/*
 * Logical sensor that reports a double taken from one linked main sensor: an analog reading passes
 * through, a discrete reading becomes 1 for true and 0 for false, and anything else gives null.
 * The link is kept through LinkedSensors, which SensorCollection sets when loading. Two extra
 * settings, counting type and description, travel with the base settings.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Passenger
{
	public class PassengerSensor : LogicalSensor<double>
	{
		public override SensorType SensorType
		{
			get { return SensorType.PassengerSensor; }
		}
		
		public PassengerCountingTypes CountType { get; set; }
		public String TextDescription { get; set; }

		public Sensors.Base.Sensor PassengerMainSensor { get; set; }
		
		/// <summary>
		/// Always exactly one slot, which may be null and is then serialized as "#"; the setter
		/// keeps only the first element and clears the link on null or empty input.
		/// </summary>
		public override Sensors.Base.Sensor[] LinkedSensors
		{
			get { return new[] { PassengerMainSensor }; }
			set
			{
				if (value != null && value.Length > 0)
				{
					PassengerMainSensor = value[0];
				}
				else
				{
					PassengerMainSensor = null;
				}
			}
		}
		
		public override double? GetValue(IDeviceData data)
		{
			if (PassengerMainSensor is AnalogSensor)
			{
				return (PassengerMainSensor as AnalogSensor).GetValue(data);
			}
				
			if (PassengerMainSensor is DiscreteSensor)
			{
				var sensor = PassengerMainSensor as DiscreteSensor;
				var value = sensor.GetValue(data);
				if (value != null)
				{
					return value.Value ? 1 : 0;
				}
				else
					return null;
			}
			
			return null;
		}
		
		public override double? GetRawValue(IDeviceData data)
		{
			if (PassengerMainSensor is AnalogSensor)
			{
				return (PassengerMainSensor as AnalogSensor).GetValue(data);
			}
				
			if (PassengerMainSensor is DiscreteSensor)
			{
				var sensor = PassengerMainSensor as DiscreteSensor;
				var value = sensor.GetValue(data);
				
				// As in GetValue, a missing discrete value gives null.
				if (value == null)
					return null;
				return value.Value ? 1 : 0;
			}
			return null;
		}

		public override IDictionary<string, string> SerializeSettings()
		{
			var settings = new Dictionary<string, string>(base.SerializeSettings());
			// The counting type is stored as its integer value; a null TextDescription gives a
			// null value, which SensorCollection.Serialize leaves out.
			settings.Add("passenger_countingtype", ((int)CountType).ToString());
			settings.Add("passenger_descr", TextDescription);
			return settings;
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			base.DeserializeSettings(data);
			// Defaults are set after the base call, so missing keys give counting type All and an
			// empty description.
			CountType = PassengerCountingTypes.All;
			TextDescription = String.Empty;

			if (data == null)
				return;
			
			if (data.ContainsKey("passenger_countingtype"))
			{
				CountType = (PassengerCountingTypes) Convert.ToInt32(data["passenger_countingtype"]);
			}
			
			if (data.ContainsKey("passenger_descr"))
			{
				TextDescription = data["passenger_descr"];
			}
		}

		public new static double? GetValue(SensorValue value)
		{
			return value.GetValue<double>();
		}

		/// <summary>
		/// Compared as numbers, so an analog reading of exactly 1 or 0 also shows the on or off
		/// text.
		/// </summary>
		public override string GetDisplayText(double? value)
		{
			if (value == 1)
				return Resources.PassengerSensor_DisplayText_On;
			if (value == 0)
				return Resources.PassengerSensor_DisplayText_Off;
			return base.GetDisplayText(value);
		}

	}
}
