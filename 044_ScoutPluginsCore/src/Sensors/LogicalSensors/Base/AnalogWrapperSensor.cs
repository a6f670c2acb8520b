/*
 * Base for logical sensors that pass through one analog sensor's readings. A non-empty link array
 * sets AnalogSensor from its first element, or to null when that element is not analog. A null or
 * empty array changes nothing. GetValue and GetRawValue delegate to the linked sensor and return
 * null when nothing is linked.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Base
{
    public abstract class AnalogWrapperSensor : LogicalSensor<double>
    {
        public AnalogSensor AnalogSensor { get; set; }

        public override Sensor[] LinkedSensors
        {
            get { return new Sensor[] { AnalogSensor }; }
            set 
            {
                if (value == null)
                    return;
                
                if (value.Length != 0)
                    AnalogSensor = value[0] as AnalogSensor;
            }
        }

        public override double? GetValue(IDeviceData data)
        {
            if (AnalogSensor != null)
                return AnalogSensor.GetValue(data);
            return null;
        }

        public override double? GetRawValue(IDeviceData data)
        {
            if (AnalogSensor != null)
                return AnalogSensor.GetRawValue(data);
            return null;
        }
    }
}
