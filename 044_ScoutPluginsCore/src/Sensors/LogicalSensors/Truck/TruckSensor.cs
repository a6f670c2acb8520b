/*
 * Truck sensor: a discrete wrapper whose true and false readings show as the resource on and off
 * texts, with the base text when no value is present; the static GetValue reads a bool out of a
 * SensorValue.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Truck
{
	public class TruckSensor : DiscreteWrapperSensor
	{
		public override SensorType SensorType
		{
			get { return SensorType.TruckSensor; }
		}

		public new static bool? GetValue(SensorValue value)
		{
			return value.GetValue<bool>();
		}

		public override string GetDisplayText(bool? value)
		{
			if (value == true)
				return Resources.TruckSensorSensor_DisplayText_On;
			if (value == false)
				return Resources.TruckSensorSensor_DisplayText_Off;
			return base.GetDisplayText(value);
		}
	}
}
