/*
 * Exposes a linked digital sensor's raw string as accident data and formats it for display. Values
 * are Base64 payloads that CustomSerializer.Instance decodes with a shared static AccidentsReader.
 * The static GetAccidentPackage overloads let callers decode either a string or a stored
 * SensorValue without a sensor instance. The LinkedSensors setter keeps the first DigitalSensor
 * from the assigned array, and a null array changes nothing.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Accidents.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Accidents
{
    public class AccidentsSensor : LogicalSensor<ScoutString>
    {
        private static readonly AccidentsReader AccidentsReader = new AccidentsReader();
        public DigitalSensor DigitalSensor { get; set; }

        public override ScoutString? GetValue(IDeviceData data)
        {
            return GetRawValue(data);
        }

        public override ScoutString? GetRawValue(IDeviceData data)
        {
            // Returns the raw reading, or null when no digital sensor is linked.
            return DigitalSensor != null ? DigitalSensor.GetRawValue(data) : null;
        }

        public static AccidentPackage? GetAccidentPackage(ScoutString? value)
        {
            return CustomSerializer.Instance.DeserializeBase64(AccidentsReader, value);
        }
        public static AccidentPackage? GetAccidentPackage(SensorValue value)
        {
            // Pulls the string out of the stored value with the generic GetValue helper, then
            // decodes it through the string overload.
            return GetAccidentPackage(GetValue<ScoutString>(value));
        }

        public override SensorType SensorType
        {
            get { return SensorType.Accidents; }
        }

        public override Sensor[] LinkedSensors
        {
            get { return new Sensor[] { DigitalSensor }; }
            set
            {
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
            // Null or empty strings return empty text before any decoding is attempted.
            if (!data.HasValue || String.IsNullOrEmpty(data.Value.Value))
                return string.Empty;
            
            AccidentPackage? package = GetAccidentPackage(data);
            if (!package.HasValue)
                return string.Empty;

            // Prefers the date from the optional AccidentInfo section and falls back to the
            // package timestamp. For example, accident 7 with no info section prints №7 followed
            // by its TimestampUtc and UTC.
            DateTime accidentTime = package.Value.AccidentInfo.HasValue ? package.Value.AccidentInfo.Value.AccidentDateUtc : package.Value.TimestampUtc;
            return string.Format("№{0} ({1} UTC)", package.Value.AccidentNumber, accidentTime);
        }
    }
}
