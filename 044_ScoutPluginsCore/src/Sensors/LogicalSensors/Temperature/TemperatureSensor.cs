/*
 * Temperature sensor wrapping an analog reading and showing it with one decimal followed by the
 * unit resource text, so 21.46 becomes "21.5 " plus the unit; no value gives an empty string.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Temperature
{
    public class TemperatureSensor : AnalogWrapperSensor
    {
        public override SensorType SensorType
        {
            get { return SensorType.Temperature; }
        }

	    public new static double? GetValue(SensorValue value)
	    {
	        return value.GetValue<double>();
        }

		public override string GetDisplayText(double? value)
		{
			if (!value.HasValue)
				return string.Empty;
			return value.Value.ToString("0.0 " + Resources.Sensors_TemperatureMeasureUnit);
		}

    }
}
