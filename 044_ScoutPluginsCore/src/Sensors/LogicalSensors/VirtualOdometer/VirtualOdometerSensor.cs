/*
 * Analog wrapper for the virtual odometer that hides zero and negative filtered readings and shows
 * values with one decimal and the mileage unit resource.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.VirtualOdometer
{
    /// <summary>
    /// Represents VirtualOdometer sensor.
    /// </summary>
    public class VirtualOdometerSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return SensorType.VirtualOdometer; }
        }

        /// <summary>
        /// Reads a stored SensorValue back as a nullable double through the generic helper.
        /// </summary>
        public new static double? GetValue(SensorValue value)
        {
            return GetValue<double>(value);
        }

        public override double? GetValue(IDeviceData data)
        {
            double? value = base.GetValue(data);
            // A null reading compares false and is returned as null; readings below
            // double.Epsilon, such as 0 or negatives, also give null.
            if (value < double.Epsilon)
            {
                return null;
            }
            else
            {
                return value;
            }
        }

        public override string GetDisplayText(double? value)
        {
            return value.HasValue ?
                string.Format("{0:0.0} {1}", value.Value, Resources.Sensors_TotalMileageMeasureUnit) :
                string.Empty;
        }
    }
}
