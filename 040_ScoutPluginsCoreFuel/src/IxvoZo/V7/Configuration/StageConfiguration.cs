namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration
{
    using System.Collections.Generic;

    /// <summary>
    /// The configuration of a serialized stage.
    /// </summary>
    public sealed class StageConfiguration
    {
        public StageConfiguration(string typeId, int version, bool isEnabled, bool useCustomSettings, IReadOnlyDictionary<string, SettingConfiguration> settings)
        {
            this.TypeId = typeId;
            this.Version = version;
            this.IsEnabled = isEnabled;
            this.UseCustomSettings = useCustomSettings;
            this.Settings = settings;
        }

        public string TypeId { get; private set; }

        public int Version { get; private set; }

        /// <summary>
        /// Gets a value indicating whether an optional stage runs.
        /// </summary>
        public bool IsEnabled { get; private set; }

        public bool UseCustomSettings { get; private set; }

        public IReadOnlyDictionary<string, SettingConfiguration> Settings { get; private set; }
    }
}
