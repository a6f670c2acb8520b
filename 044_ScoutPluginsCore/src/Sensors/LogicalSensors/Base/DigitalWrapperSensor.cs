/*
 * Base for logical sensors that pass through one digital sensor's string readings. A non-empty
 * link array sets DigitalSensor from its first element, or to null when that element is not
 * digital. A null or empty array leaves the link as it is. GetValue and GetRawValue delegate to
 * the linked sensor and return null while nothing is linked.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Base
{
    public abstract class DigitalWrapperSensor : LogicalSensor<ScoutString>
    {
        public DigitalSensor DigitalSensor { get; set; }

        public override Sensor[] LinkedSensors
        {
            get { return new Sensor[] { DigitalSensor }; }
            set 
            {
                if (value == null)
                    return;
                
                if (value.Length != 0)
                    DigitalSensor = value[0] as DigitalSensor;
            }
        }

        public override ScoutString? GetValue(IDeviceData data)
        {
            if (DigitalSensor != null)
                return DigitalSensor.GetValue(data);
            return null;
        }

        public override ScoutString? GetRawValue(IDeviceData data)
        {
            if (DigitalSensor != null)
                return DigitalSensor.GetRawValue(data);
            return null;
        }
    }
}
