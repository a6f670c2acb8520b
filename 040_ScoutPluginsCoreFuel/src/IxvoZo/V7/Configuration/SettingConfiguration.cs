namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The configuration of a serialized setting: its type ID and its value as invariant text.
    /// </summary>
    public sealed class SettingConfiguration
    {
        public SettingConfiguration(string typeId, string value)
        {
            this.TypeId = typeId;
            this.Value = value;
        }

        public string TypeId { get; private set; }

        public string Value { get; private set; }

        public static SettingConfiguration FromBooleanValue(string typeId, bool value) => new SettingConfiguration(typeId, value.ToString(CultureInfo.InvariantCulture));

        public static SettingConfiguration FromIntegerValue(string typeId, int value) => new SettingConfiguration(typeId, value.ToString(CultureInfo.InvariantCulture));

        public static SettingConfiguration FromDoubleValue(string typeId, double value) => new SettingConfiguration(typeId, value.ToString("R", CultureInfo.InvariantCulture));

        public static SettingConfiguration FromTimespanValue(string typeId, TimeSpan value) => new SettingConfiguration(typeId, value.ToString("c", CultureInfo.InvariantCulture));

        public bool TryParseToBoolean(out bool value) => bool.TryParse(this.Value, out value);

        public bool TryParseToInt32(out int value) => int.TryParse(this.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);

        public bool TryParseToDouble(out double value) => double.TryParse(this.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        public bool TryParseToTimespan(out TimeSpan value) => TimeSpan.TryParseExact(this.Value, "c", CultureInfo.InvariantCulture, out value);
    }
}
