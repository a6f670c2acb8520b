/*
 * Analog wrapper that scales the wrapped reading by 0.1 and shows it with one decimal and a
 * mileage unit. The filtered value also drops readings that are zero or negative.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.TotalMileage
{
    public class TotalMileageSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return SensorType.TotalMileage; }
        }

        public override double? GetValue(IDeviceData data)
        {
            var analogValue = base.GetValue(data);

            // A null reading compares false and falls through, stays null through the
            // multiplication and the second check, and is returned as null. Readings below
            // double.Epsilon, including 0 and negatives, give null here.
            if (analogValue < double.Epsilon)
            {
                return null;
            }

            // 12345 becomes 1234.5.
            double TOTALMILEAGE_DIVIDER = 0.1;
            var adjustedValue = TOTALMILEAGE_DIVIDER * analogValue;

            if (adjustedValue < double.Epsilon)
            {
                return null;
            }

            return adjustedValue;
        }

        public override double? GetRawValue(IDeviceData data)
        {
            var analogValue = base.GetRawValue(data);

            // The raw value keeps zero and negative readings and only scales them; null stays
            // null.
            double TOTALMILEAGE_DIVIDER = 0.1;
            var adjustedValue = analogValue.HasValue ? TOTALMILEAGE_DIVIDER * analogValue.Value : (double?)null;

            return adjustedValue;
        }

        public override string GetDisplayText(double? value)
        {
            return value.HasValue ?
                string.Format("{0:0.0} {1}", value.Value, Resources.Sensors_TotalMileageMeasureUnit) :
                string.Empty;
        }
    }
}
