namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration
{
    using System.Collections.Generic;

    /// <summary>
    /// The configuration of a serialized detector.
    /// </summary>
    public sealed class DetectorConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DetectorConfiguration"/> class.
        /// </summary>
        /// <param name="typeId">The ID of the type being serialized.</param>
        /// <param name="version">The version of the type being serialized.</param>
        /// <param name="useCustomSettings">Whether to use the custom settings.</param>
        /// <param name="settings">The collection of settings.</param>
        public DetectorConfiguration(string typeId, int version, bool useCustomSettings, IReadOnlyDictionary<string, SettingConfiguration> settings)
        {
            // Type ID and version identify which serialized detector this configuration belongs
            // to. No check ties them to an existing DetectorDescriptor.
            this.TypeId = typeId;
            this.Version = version;
            // The flag and the settings dictionary are stored independently, so the settings can
            // be present while the flag is false; the constructor neither clears nor validates
            // them.
            this.UseCustomSettings = useCustomSettings;
            this.Settings = settings;
        }

        /// <summary>
        /// Gets the ID of the type being serialized.
        /// </summary>
        public string TypeId { get; private set; }

        /// <summary>
        /// Gets version of the type being serialized.
        /// </summary>
        public int Version { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to use the custom settings.
        /// </summary>
        public bool UseCustomSettings { get; private set; }

        /// <summary>
        /// Gets the collection of settings.
        /// </summary>
        public IReadOnlyDictionary<string, SettingConfiguration> Settings { get; private set; }
    }
}
