/*
 * Holds one detector's entry in a processing plan: its descriptor, the settings container and
 * settings chosen for it, the detector instance, and whether those settings differ from the global
 * ones. All five values are passed to the internal constructor and stored unchanged, and the
 * private setters are used only there, so an item cannot change after it is built. Code outside
 * the assembly can read the descriptor, container and flag, while the settings object and detector
 * instance stay internal.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Detectors.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning
{
    /// <summary>
    /// Describes detector processing plan.
    /// </summary>
    public sealed class DetectorPlanItem
    {
        #region Construct/destruct

        /// <summary>
        /// No argument is checked, so a null descriptor, container, settings or detector is kept as
        /// is and only fails where a caller later dereferences it.
        /// </summary>
        internal DetectorPlanItem(bool useCustomSettings, DetectorDescriptor descriptor, ISettingsContainer settingsContainer, ICustomSettings settings, IDetector detector)
        {
            this.UseCustomSettings = useCustomSettings;
            this.Descriptor = descriptor;
            this.SettingsContainer = settingsContainer;
            this.Settings = settings;
            this.Detector = detector;
        }

        #endregion

        #region Properties

        /// <summary>
        /// If true - stage used settings container, that is not same to global settings, false otherwise.
        /// </summary>
        public bool UseCustomSettings 
        { 
            get { return this.useCustomSettings; } 
            private set { this.useCustomSettings = value; }
        }

        /// <summary>
        /// Detector descriptor.
        /// </summary>
        public DetectorDescriptor Descriptor 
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
        /// Detector instance.
        /// </summary>
        internal IDetector Detector 
        { 
            get { return this.detector; } 
            private set { this.detector = value; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// These backing fields are written only through the private setters called from the
        /// constructor.
        /// </summary>
        private bool useCustomSettings;
        private DetectorDescriptor descriptor;
        private ISettingsContainer settingsContainer;
        private ICustomSettings settings;
        private IDetector detector;

        #endregion
    }
}
