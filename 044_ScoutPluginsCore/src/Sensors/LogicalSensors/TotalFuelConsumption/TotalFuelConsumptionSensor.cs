/*
 * Analog wrapper that halves the wrapped reading for both its filtered and raw values and shows
 * the result with one decimal and a fuel-consumption unit.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.TotalFuelConsumption
{
    public class TotalFuelConsumptionSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return SensorType.TotalFuelConsumption; }
        }

        public override double? GetValue(IDeviceData data)
        {
            var analogValue = base.GetValue(data);

            if (!analogValue.HasValue)
            {
                return null;
            }

            // The factor is 0.5, a multiplier despite the name: a wrapped reading of 250 becomes
            // 125.
            double TOTALFUELCONSUMPTION_DIVIDER = 0.5;
            var adjustedValue = TOTALFUELCONSUMPTION_DIVIDER * analogValue;

            return adjustedValue;
        }

        public override double? GetRawValue(IDeviceData data)
        {
            var analogValue = base.GetRawValue(data);

            if (!analogValue.HasValue)
            {
                return null;
            }

            double TOTALFUELCONSUMPTION_DIVIDER = 0.5;
            var adjustedValue = TOTALFUELCONSUMPTION_DIVIDER * analogValue;

            return adjustedValue;
        }

        public override string GetDisplayText(double? value)
        {
            // string.Format without a provider uses the current culture, so 125 shows as "125.0"
            // or "125,0" followed by the unit; null shows as an empty string.
            return value.HasValue ?
                string.Format("{0:0.0} {1}", value.Value, Resources.Sensors_TotalFuelConsumptionMeasureUnit) :
                string.Empty;
        }
    }
}
