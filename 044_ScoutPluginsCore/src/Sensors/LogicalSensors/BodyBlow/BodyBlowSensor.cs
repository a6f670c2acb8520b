/*
 * Exposes the linked analog sensor's reading as the BodyBlow sensor type. The display text is
 * always empty, whatever the value.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.BodyBlow
{
    public class BodyBlowSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType 
        {
            get { return SensorType.BodyBlow; }
        }

        public override string GetDisplayText(double? value)
        {
            return string.Empty;
        }
    }
}
