/*
 * Engine coolant temperature sensor on the analog wrapper that shows the reading as a rounded
 * whole number followed by the temperature unit.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.EngineCoolantTemperature
{
    using System;

    using Scout.Plugins.Core.Properties;
    using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

    public class EngineCoolantTemperatureSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.EngineCoolantTemperature;
            }
        }

        public override string GetDisplayText(double? value)
        {
            if (value == null)
            {
                return String.Empty;
            }

            // Math.Round sends halves to the even neighbour, so 20.5 shows as 20 and 21.5 as 22.
            return String.Format("{0} {1}", Math.Round(value.Value), Resources.Sensors_TemperatureMeasureUnit);
        }
    }
}
