/*
 * Turns a linked digital sensor's raw string into acceleration text. GetValue and GetRawValue both
 * return the digital sensor's raw value. GetAccelerationPackage decodes that Base64 payload with a
 * shared static AccelerationReader. The LinkedSensors setter keeps the first DigitalSensor it
 * finds in the array. GetDisplayText decodes the value and prints the three axes, or a fixed
 * message when decoding yields nothing or throws.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration
{
    public class AccelerationSensor : LogicalSensor<ScoutString>
    {
        private const double AccelerationMultiplier = 0.001;
        private static readonly AccelerationReader AccelerationReader = new AccelerationReader();

        public override SensorType SensorType
        {
            get { return SensorType.Acceleration; }
        }

        public DigitalSensor DigitalSensor { get; set; }

        public override ScoutString? GetValue(IDeviceData data)
        {
            // The raw value is returned here, so no processing beyond the digital sensor's raw
            // reading applies.
            return GetRawValue(data);
        }

        public override ScoutString? GetRawValue(IDeviceData data)
        {
            return DigitalSensor?.GetRawValue(data);
        }

        public AccelerationPackage? GetAccelerationPackage(ScoutString? value)
        {
            // The null-conditional call yields null when no serializer instance is set, instead of
            // throwing.
            return CustomSerializer.Instance?.DeserializeBase64(AccelerationReader, value);
        }

        public override Sensor[] LinkedSensors
        {
            get { return new Sensor[] { DigitalSensor }; }
            set
            {
                // A null array changes nothing. Entries that are not digital sensors are skipped,
                // the first DigitalSensor wins, and if none is found the previous link is kept.
                foreach (Sensor sensor in value ?? new Sensor[0])
                {
                    DigitalSensor digitalSensor = sensor as DigitalSensor;
                    if (digitalSensor != null)
                    {
                        DigitalSensor = digitalSensor;
                        break;
                    }
                }
            }
        }

        public override string GetDisplayText(ScoutString? data)
        {
            if (!data.HasValue)
                return string.Empty;
            // Catches decoding failures such as the SerializationException thrown for an
            // unsupported version, so display never throws.
            try
            {
                AccelerationPackage? package = GetAccelerationPackage(data);
                if (!package.HasValue)
                    return "Unknown acceleration data format";
                return string.Format("X: {0}g, Y: {1}g, Z:{2}g", package.Value.AccelerationX, package.Value.AccelerationY, package.Value.AccelerationZ);
            }
            catch (Exception)
            {
                return "Unknown acceleration data.";
            }
        }
    }
}
