/*
 * Analog pressure sensor showing a whole number and a unit text.
 */
using System;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.Properties;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Pressure
{
    public class PressureSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return Scout.Plugins.Core.Sensors.SensorType.Pressure; }
        }

        public override string GetDisplayText(double? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }

            // Math.Round uses banker's rounding by default, so 2.5 shows as 2 and 3.5 as 4.
            return string.Format("{0} {1}", Math.Round(value.Value), Resources.Sensors_PressureMeasureUnit);
        }
    }
}
