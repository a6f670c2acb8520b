namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors
{
    using System.Collections.Generic;

    /// <summary>
    /// The description of the corresponding implementation of <see cref="Scout.Plugins.Core.Fuel.IxvoZo.V7.Runtime.Algorithm"/>.
    /// </summary>
    public sealed class AlgorithmDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlgorithmDescriptor"/> class.
        /// </summary>
        /// <param name="name">
        /// The name of the algorithm.
        /// </param>
        /// <param name="description">
        /// The description of the algorithm.
        /// </param>
        /// <param name="globalSettings">
        /// The list of global settings which are used.
        /// </param>
        /// <param name="resampler">
        /// The <see cref="ResamplerDescriptor"/> indicating the <see cref="Scout.Plugins.Core.Fuel.IxvoZo.V7.Runtime.Resampler"/> that should be used.
        /// </param>
        /// <param name="detector">
        /// The <see cref="DetectorDescriptor"/> indicating the <see cref="Scout.Plugins.Core.Fuel.IxvoZo.V7.Runtime.Detector"/> that should be used.
        /// </param>
        /// <param name="stages">
        /// The ordered list of <see cref="StageDescriptor"/> indicating the <see cref="Scout.Plugins.Core.Fuel.IxvoZo.V7.Runtime.Stage"/> (in order) that should be used.
        /// </param>
        internal AlgorithmDescriptor(string name, string description, IReadOnlyList<string> globalSettings, ResamplerDescriptor resampler, DetectorDescriptor detector, IReadOnlyList<StageDescriptor> stages)
        {
            // The lists are stored as given, not copied, so a caller that keeps a mutable list
            // behind the IReadOnlyList can still change this descriptor's contents afterward. Null
            // checks are absent; any argument, including resampler, detector or stages, may be
            // null here.
            this.Name = name;
            this.Description = description;
            this.GlobalSettings = globalSettings;
            this.Resampler = resampler;
            // Stages keeps the caller's order, and that order is the order in which the stages
            // should be used; reordering or sorting the list changes the described algorithm.
            this.Detector = detector;
            this.Stages = stages;
        }

        /// <summary>
        /// Gets the name of the Algo.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the description of the Algo.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the global settings in this Algo.
        /// </summary>
        public IReadOnlyList<string> GlobalSettings { get; private set; }

        /// <summary>
        /// Gets the <see cref="ResamplerDescriptor"/> indicating the <see cref="Scout.Plugins.Core.Fuel.IxvoZo.V7.Runtime.Resampler"/> that should be used.
        /// </summary>
        public ResamplerDescriptor Resampler { get; private set; }

        /// <summary>
        /// Gets the <see cref="DetectorDescriptor"/> indicating the <see cref="Scout.Plugins.Core.Fuel.IxvoZo.V7.Runtime.Detector"/> that should be used.
        /// </summary>
        public DetectorDescriptor Detector { get; private set; }

        /// <summary>
        /// Gets the ordered list of <see cref="StageDescriptor"/> indicating the <see cref="Scout.Plugins.Core.Fuel.IxvoZo.V7.Runtime.Stage"/> (in order) that should be used.
        /// </summary>
        public IReadOnlyList<StageDescriptor> Stages { get; private set; }
    }
}
