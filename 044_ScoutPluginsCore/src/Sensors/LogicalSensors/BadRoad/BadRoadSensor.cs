/*
 * Bad-road logical sensor on the analog wrapper: it reports its sensor type and renders every
 * value, null included, as an empty display string.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.BadRoad
{
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class BadRoadSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.BadRoad;
            }
        }

        public override string GetDisplayText(double? value)
        {
            return string.Empty;
        }
    }
}
