namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration
{
    using System.Collections.Generic;

    /// <summary>
    /// The configuration of a serialized algorithm.
    /// </summary>
    public sealed class AlgorithmConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlgorithmConfiguration"/> class.
        /// </summary>
        /// <param name="settings">The global settings for this algorithm.</param>
        /// <param name="resampler">The configuration for the resampler to be used for this algorithm.</param>
        /// <param name="detector">The configuration for the detector to be used for this algorithm.</param>
        /// <param name="stages">The ordered collection of stages to be used for this algorithm.</param>
        public AlgorithmConfiguration(IReadOnlyDictionary<string, SettingConfiguration> settings, ResamplerConfiguration resampler, DetectorConfiguration detector, IReadOnlyList<StageConfiguration> stages)
        {
            // Settings, resampler, detector and stages are stored without null checks or copies.
            // The settings dictionary holds the algorithm-wide values, separate from the
            // per-component dictionaries.
            this.Settings = settings;
            this.Resampler = resampler;
            this.Detector = detector;
            // The stages list is ordered, and its order is the order of the stages to be used, so
            // it must not be reordered or sorted. Since the list is kept by reference, a mutable
            // list behind it can still change.
            this.Stages = stages;
        }

        /// <summary>
        /// Gets the global settings for this algorithm.
        /// </summary>
        public IReadOnlyDictionary<string, SettingConfiguration> Settings { get; private set; }

        /// <summary>
        /// Gets the configuration for the resampler to be used for this algorithm.
        /// </summary>
        public ResamplerConfiguration Resampler { get; private set; }

        /// <summary>
        /// Gets the configuration for the detector to be used for this algorithm.
        /// </summary>
        public DetectorConfiguration Detector { get; private set; }

        /// <summary>
        /// Gets the ordered collection of stages to be used for this algorithm.
        /// </summary>
        public IReadOnlyList<StageConfiguration> Stages { get; private set; }
    }
}
