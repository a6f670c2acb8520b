/*
 * Analog odometer sensor that reports readings below double.Epsilon as no value and displays one
 * decimal place with a unit text.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Odometer
{
    public class OdometerSensor : AnalogWrapperSensor
    {
        #region Public methods

        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.Odometer; }
        }

        public static double? GetValue(SensorValue value)
        {
            return Sensor<double>.GetValue<double>(value);
        }

        /// <summary>
        /// Zero and negative readings become null. A null base value passes through unchanged
        /// because a lifted comparison with null is false.
        /// </summary>
        public override double? GetValue(IDeviceData data)
        {
            var value = base.GetValue(data);
            if (value < double.Epsilon)
            {
                return null;
            }

            return value;
        }

        public override string GetDisplayText(double? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }
            // Example: 12345.67 shows as "12345.7 " plus the unit.
            return value.Value.ToString("0.0 ") + Resources.Sensors_OdometerMeasureUnit;
        }

        #endregion Public methods
    }
}
