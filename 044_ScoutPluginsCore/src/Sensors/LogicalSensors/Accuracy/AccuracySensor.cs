/*
 * Exposes the linked analog sensor's reading as accuracy. The text is the raw value followed by a
 * localized unit, or empty when there is no value.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Accuracy
{
    public class AccuracySensor : AnalogWrapperSensor
    {
        public override SensorType SensorType 
        {
            get { return SensorType.Accuracy; }
        }

        public override string GetDisplayText(double? value)
        {
            if (!value.HasValue)
                return string.Empty;
            return string.Format("{0} {1}", value.Value, Properties.Resources.Sensors_AccuracyMeasureUnit);
        }
    }
}
