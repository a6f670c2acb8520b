/*
 * Exposes the linked analog sensor's reading as the AccelBrake sensor type. The display text is
 * always an empty string, whatever the value.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.AccelBrake
{
    public class AccelBrakeSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType 
        {
            get { return SensorType.AccelBrake; }
        }

        public override string GetDisplayText(double? value)
        {
            return string.Empty;
        }
    }
}
