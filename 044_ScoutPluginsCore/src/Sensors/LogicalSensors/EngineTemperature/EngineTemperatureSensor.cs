/*
 * Engine temperature sensor on the analog wrapper: null shows as empty text, and any other reading
 * shows as a rounded whole number plus the temperature unit.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.EngineTemperature
{
    using System;

    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class EngineTemperatureSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.EngineTemperature;
            }
        }

        public override string GetDisplayText(double? value)
        {
            if (value == null)
            {
                return String.Empty;
            }

            // Halves round to even, so 89.5 shows as 90 and 90.5 also as 90.
            return String.Format("{0} {1}", Math.Round(value.Value), Resources.Sensors_TemperatureMeasureUnit);
        }
    }
}
