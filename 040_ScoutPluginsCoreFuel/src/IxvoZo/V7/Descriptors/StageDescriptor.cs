namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors
{
    using System.Collections.Generic;

    /// <summary>
    /// The description of a stage.
    /// </summary>
    public sealed class StageDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StageDescriptor"/> class.
        /// </summary>
        /// <param name="typeId">
        /// The type ID.
        /// </param>
        /// <param name="name">
        /// The name of the stage.
        /// </param>
        /// <param name="description">
        /// The description of the stage.
        /// </param>
        /// <param name="version">
        /// The version of the stage.
        /// </param>
        /// <param name="usedSettings">
        /// The list of settings (using their type IDs) that the stage might use.
        /// </param>
        internal StageDescriptor(string typeId, string name, string description, int version, IReadOnlyList<string> usedSettings)
        {
            this.TypeId = typeId;
            this.Name = name;
            this.Description = description;
            this.Version = version;
            this.UsedSettings = usedSettings;
        }

        /// <summary>
        /// Gets the type ID of the stage.
        /// </summary>
        public string TypeId { get; private set; }

        /// <summary>
        /// Gets the name of the stage.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the description of the stage.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the version of the stage.
        /// </summary>
        public int Version { get; private set; }

        /// <summary>
        /// Gets the list of settings (using their type IDs) that the stage might use.
        /// </summary>
        public IReadOnlyList<string> UsedSettings { get; private set; }
    }
}
