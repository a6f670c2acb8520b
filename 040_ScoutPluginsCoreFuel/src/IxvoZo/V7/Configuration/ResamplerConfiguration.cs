namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration
{
    using System.Collections.Generic;

    /// <summary>
    /// The configuration of a serialized resampler.
    /// </summary>
    public sealed class ResamplerConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResamplerConfiguration"/> class.
        /// </summary>
        /// <param name="typeId">The ID of the type being serialized.</param>
        /// <param name="version">The version of the type being serialized.</param>
        /// <param name="useCustomSettings">Whether to use the custom settings.</param>
        /// <param name="settings">The collection of settings.</param>
        public ResamplerConfiguration(string typeId, int version, bool useCustomSettings, IReadOnlyDictionary<string, SettingConfiguration> settings)
        {
            // Type ID and version identify which serialized resampler this configuration belongs
            // to. No check ties them to an existing ResamplerDescriptor.
            this.TypeId = typeId;
            this.Version = version;
            // The flag and the settings dictionary are stored independently, so settings may be
            // present while the flag is false. The dictionary is kept by reference and may be
            // null.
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
