/*
 * Records how the resampler takes part in a plan: its descriptor, the settings container and
 * custom settings picked for it, the resampler instance, and a flag for whether that container
 * differs from the global one. Values come in once through the internal constructor and the
 * private setters are used nowhere else, so the item is read-only after construction. The
 * resampler instance and its settings are internal, while the descriptor, container and flag are
 * public.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Resamplers.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning
{
    /// <summary>
    /// Describes resampler processing plan.
    /// </summary>
    public sealed class ResamplerPlanItem
    {
        #region Construct/destruct

        /// <summary>
        /// Arguments are stored without checks, so a null resampler or descriptor is accepted here
        /// and only fails where a caller later dereferences it.
        /// </summary>
        internal ResamplerPlanItem(bool useCustomSettings, ResamplerDescriptor descriptor, ISettingsContainer settingsContainer, ICustomSettings settings, IResampler resampler)
        {
            this.UseCustomSettings = useCustomSettings;
            this.Descriptor = descriptor;
            this.SettingsContainer = settingsContainer;
            this.Settings = settings;
            this.Resampler = resampler;
        }

        #endregion

        #region Properties

        /// <summary>
        /// If true - stage used settings container, that is not same to global settings, false otherwise.
        /// </summary>
        public bool UseCustomSettings 
        { 
            // The flag is stored as passed and is never compared with the container here, so it
            // reflects only what the code that built the item decided.
            get { return this.useCustomSettings; } 
            private set { this.useCustomSettings = value; }
        }

        /// <summary>
        /// Resampler descriptor.
        /// </summary>
        public ResamplerDescriptor Descriptor 
        { 
            get { return this.descriptor; } 
            private set { this.descriptor = value; }
        }

        /// <summary>
        /// Settings container.
        /// </summary>
        public ISettingsContainer SettingsContainer 
        { 
            get { return this.settingsContainer; } 
            private set { this.settingsContainer = value; }
        }

        /// <summary>
        /// Settings.
        /// </summary>
        internal ICustomSettings Settings 
        { 
            get { return this.settings; } 
            private set { this.settings = value; }
        }

        /// <summary>
        /// Resampler instance.
        /// </summary>
        internal IResampler Resampler 
        { 
            get { return this.resampler; } 
            private set { this.resampler = value; }
        }

        #endregion

        #region Fields

        private bool useCustomSettings;
        private ResamplerDescriptor descriptor;
        private ISettingsContainer settingsContainer;
        private ICustomSettings settings;
        private IResampler resampler;

        #endregion
    }
}
