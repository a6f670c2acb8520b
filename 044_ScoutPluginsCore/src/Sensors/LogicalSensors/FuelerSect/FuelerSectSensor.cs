/*
 * Section sensor whose value is the configured SectionName rather than device data. The name
 * persists through the settings dictionary under its own key, written after the base settings and
 * read back after them.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect
{
    using System.Collections.Generic;

    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Devices;
    using Scout.Plugins.Core.Sensors.Base;

    public class FuelerSectSensor : LogicalSensor<ScoutString>
    {
        #region Constants

        private const string SectionNameDictionaryKey = "SectionName";

        #endregion

        public override SensorType SensorType
        {
            get
            {
                return SensorType.FuelerSect;
            }
        }

        public override ScoutString? GetValue(IDeviceData data)
        {
            return GetRawValue(data);
        }

        public override ScoutString? GetRawValue(IDeviceData data)
        {
            // Ignores the data, so every call returns the current SectionName converted to
            // ScoutString.
            return (ScoutString)SectionName;
        }

        public string SectionName { get; set; }

        public override IDictionary<string, string> SerializeSettings()
        {
            IDictionary<string, string> result = base.SerializeSettings();
            // IDictionary.Add throws if the base settings already hold this key.
            result.Add(SectionNameDictionaryKey, this.SectionName);
            return result;
        }

        public override void DeserializeSettings(IDictionary<string, string> data)
        {
            base.DeserializeSettings(data);
            // A missing key sets SectionName to null instead of keeping the previous name.
            this.SectionName = data.ContainsKey(SectionNameDictionaryKey) ? data[SectionNameDictionaryKey] : null;
        }
    }
}
