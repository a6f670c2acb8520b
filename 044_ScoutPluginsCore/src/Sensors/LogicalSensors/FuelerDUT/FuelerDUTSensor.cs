/*
 * Groups a fuel level sensor, a fueler ID reader and a section sensor, exposed through
 * LinkedSensors in that fixed order, and gives no value of its own.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelerDUT
{
    using Scout.Plugins.Core.Devices;
    using Scout.Plugins.Core.Sensors.Base;
    using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId;
    using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect;
    using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;

    public class FuelerDutSensor : LogicalSensor<double>
    {
        public override SensorType SensorType
        {
            get
            {
                return SensorType.FuelerDut;
            }
        }

        public FuelLevelSensor FuelSensor { get; set; }

        public FuelerIdSensor RFIDReader { get; set; }

        public FuelerSectSensor SectionSensor { get; set; }

        public override Sensor[] LinkedSensors
        {
            get
            {
                // A slot holds null when its link is unset; positions 0, 1 and 2 must stay in step
                // with the setter.
                return new Sensor[] { FuelSensor, RFIDReader, SectionSensor };
            }

            set
            {
                // A null array leaves the current links untouched; a shorter array updates only
                // its leading slots, and an element of the wrong type becomes null through the as
                // cast.
                if (value == null)
                    return;

                if (value.Length >= 1)
                    FuelSensor = value[0] as FuelLevelSensor;
                if (value.Length >= 2)
                    RFIDReader = value[1] as FuelerIdSensor;
                if (value.Length >= 3)
                    SectionSensor = value[2] as FuelerSectSensor;
            }
        }

        public override double? GetValue(IDeviceData data)
        {
            return null;
        }

        public override double? GetRawValue(IDeviceData data)
        {
            return null;
        }
    }
}
