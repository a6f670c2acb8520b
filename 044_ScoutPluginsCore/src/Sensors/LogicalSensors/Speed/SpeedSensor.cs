/*
 * Speed sensor reading SpeedKmh from the device's navigation data, where value and raw value are
 * the same. Without data or navigation it returns null. With a validator it also returns null for
 * rejected navigation or a missing speed, and otherwise returns the validator's normalized speed;
 * without a validator the raw speed passes through.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Speed
{
	public class SpeedSensor : Sensor<double>
	{
		public NavigationValidator NavigationValidator { get; set; }

		public override SensorType SensorType
		{
			get
			{
				return SensorType.Speed;
			}
		}

		public override double? GetValue(IDeviceData data)
		{
			return GetRawValue(data);
		}

		public override double? GetRawValue(IDeviceData data)
		{
			if (data == null || data.Navigation == null)
				return null;

			var navValidator = NavigationValidator;
			if (navValidator != null)
			{
				if (!navValidator.ValidateNavigation(data.Navigation.Value))
					return null;
			}
			
			var speed =  data.Navigation.Value.SpeedKmh;

			if (navValidator != null)
			{
				if (speed == null)
					return null;

				return navValidator.NormalizeSpeedKmh(speed.Value);
			}

			return speed;
		}

		public new static double? GetValue(SensorValue value)
		{
			return value.GetValue<double>();
		}
	}
}
