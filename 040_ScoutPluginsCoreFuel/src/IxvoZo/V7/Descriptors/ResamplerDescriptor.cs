namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors
{
    using System.Collections.Generic;

    /// <summary>
    /// The description of a resampler.
    /// </summary>
    public sealed class ResamplerDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResamplerDescriptor"/> class.
        /// </summary>
        /// <param name="typeId">
        /// The type ID.
        /// </param>
        /// <param name="name">
        /// The name of the resampler.
        /// </param>
        /// <param name="description">
        /// The description of the resampler.
        /// </param>
        /// <param name="version">
        /// The version of the resampler.
        /// </param>
        /// <param name="usedSettings">
        /// The list of settings (using their type IDs) that the resampler might use.
        /// </param>
        internal ResamplerDescriptor(string typeId, string name, string description, int version, IReadOnlyList<string> usedSettings)
        {
            // No argument is validated, so null strings, any version number and a null list are
            // accepted. UsedSettings refers to settings by their type IDs, matching
            // SettingDescriptor.TypeId, rather than holding descriptors.
            this.TypeId = typeId;
            this.Name = name;
            this.Description = description;
            this.Version = version;
            // The list is kept by reference, so changes the caller makes to a mutable list behind
            // it show through this property.
            this.UsedSettings = usedSettings;
        }

        /// <summary>
        /// Gets the type ID of the resampler.
        /// </summary>
        public string TypeId { get; private set; }

        /// <summary>
        /// Gets the name of the resampler.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the description of the resampler.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the version of the resampler.
        /// </summary>
        public int Version { get; private set; }

        /// <summary>
        /// Gets the list of settings (using their type IDs) that the resampler might use.
        /// </summary>
        public IReadOnlyList<string> UsedSettings { get; private set; }
    }
}
