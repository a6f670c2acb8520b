/*
 * Analog sensor that shows its value followed by a unit text from resources. No value gives an
 * empty string. The number is printed unrounded, e.g. 17 gives "17 " plus the unit.
 */
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.GsmLevel
{
    public class GsmLevelSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.GsmLevel; }
        }

        public override string GetDisplayText(double? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }

            return string.Format("{0} {1}", value.Value, Resources.Sensors_GsmLevelMeasureUnit);
        }
    }
}
