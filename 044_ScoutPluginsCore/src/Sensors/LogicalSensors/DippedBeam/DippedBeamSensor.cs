/*
 * Dipped-beam logical sensor on the discrete wrapper that turns its nullable reading into a
 * localized on, off or no-data text.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.DippedBeam
{
    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class DippedBeamSensor : DiscreteWrapperSensor
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.DippedBeam;
            }
        }

        public override string GetDisplayText(bool? value)
        {
            if (value == true)
                return Resources.Sensors_DippedBeam_DisplayText_On;

            if (value == false)
                return Resources.Sensors_DippedBeam_DisplayText_Off;

            // A null reading, meaning no data, lands here after both checks fail.
            return Resources.Sensors_DippedBeam_DisplayText_NoData;
        }
    }
}
