/*
 * Exposes the linked analog sensor's reading as axle load, with one decimal and a localized unit.
 * For example, 1234.56 shows as 1234.6 followed by the unit.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.AxleWeight
{
    public class AxleWeightSensor : AnalogWrapperSensor
    {
        public override Scout.Plugins.Core.Sensors.SensorType SensorType
        {
            get { return SensorType.AxleLoad; }
        }

        public override string GetDisplayText(double? value)
        {
            if (!value.HasValue)
                return string.Empty;
            return string.Format("{0:0.0} {1}", value.Value, Properties.Resources.Sensors_AxleLoadMeasureUnit);
        }
    }
}
