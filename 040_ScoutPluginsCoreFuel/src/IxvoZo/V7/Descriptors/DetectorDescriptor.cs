namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors
{
    using System.Collections.Generic;

    /// <summary>
    /// The description of a detector.
    /// </summary>
    public sealed class DetectorDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DetectorDescriptor"/> class.
        /// </summary>
        /// <param name="typeId">
        /// The type ID.
        /// </param>
        /// <param name="name">
        /// The name of the detector.
        /// </param>
        /// <param name="description">
        /// The description of the detector.
        /// </param>
        /// <param name="version">
        /// The version of the detector.
        /// </param>
        /// <param name="settings">
        /// The list of settings (using their type IDs) that the detector might use.
        /// </param>
        internal DetectorDescriptor(string typeId, string name, string description, int version, IReadOnlyList<string> settings)
        {
            // No argument is validated: a null or empty type ID, a negative version or a null
            // settings list are all accepted as given. The settings list holds setting type IDs,
            // not setting descriptors, so it refers to SettingDescriptor.TypeId values.
            this.TypeId = typeId;
            this.Name = name;
            this.Description = description;
            this.Version = version;
            // The constructor parameter is named settings but is exposed as UsedSettings; the list
            // is stored by reference, not copied.
            this.UsedSettings = settings;
        }

        /// <summary>
        /// Gets the type ID of the detector.
        /// </summary>
        public string TypeId { get; private set; }

        /// <summary>
        /// Gets the name of the detector.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the description of the detector.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the version of the detector.
        /// </summary>
        public int Version { get; private set; }

        /// <summary>
        /// Gets the list of settings (using their type IDs) that the detector might use.
        /// </summary>
        public IReadOnlyList<string> UsedSettings { get; private set; }
    }
}
