/*
 * Engine-hours sensor on the analog wrapper that shows the reading with one decimal place and the
 * engine-hours unit, or nothing when it is null.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.EngineHours
{
    using System;

    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class EngineHoursSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.EngineHours;
            }
        }

        public override string GetDisplayText(double? value)
        {
            if (value == null)
            {
                return String.Empty;
            }

            // The 0.0 format rounds to one decimal, so 12.36 shows as 12.4, with the current
            // culture's separator.
            return String.Format("{0:0.0} {1}", value.Value, Resources.Sensors_EngineHoursMeasureUnit);
        }
    }
}
