/*
 * Reads the heading angle from the device's navigation data as a double. The value is null when
 * data or navigation is missing, when a configured NavigationValidator rejects the fix, or when
 * the angle itself is absent. GetValue returns this same raw reading.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Angle
{
    public class AngleSensor : Sensor<double>
    {
        public NavigationValidator NavigationValidator { get; set; }

        public override SensorType SensorType
        {
            get { return SensorType.Angle; }
        }

        public override double? GetValue(IDeviceData data)
        {
            return GetRawValue(data);
        }

        public override double? GetRawValue(IDeviceData data)
        {
            if (data == null)
                return null;

            if (!data.Navigation.HasValue)
                return null;

            if (NavigationValidator != null && !NavigationValidator.ValidateNavigation(data.Navigation.Value))
                return null;

            short? angle = data.Navigation.Value.Angle;
            if (!angle.HasValue)
                return null;

            // The nullable short widens to double? implicitly.
            return angle;
        }
    }
}
