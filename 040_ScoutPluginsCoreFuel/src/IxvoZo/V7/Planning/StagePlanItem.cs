using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning
{
    /// <summary>
    /// Describes stage processing plan.
    /// </summary>
    public sealed class StagePlanItem
    {
        #region Construct/destruct

        /// <summary>
        /// All values are stored as given, with no null checks; the item is fixed after
        /// construction since every setter is private.
        /// </summary>
        internal StagePlanItem(bool isEnabled, bool useCustomSettings, StageDescriptor descriptor, ISettingsContainer settingsContainer, ICustomSettings settings, IStage stage)
        {
            // IsEnabled is recorded as given even for mandatory stages, where the summary says it
            // carries no meaning, so callers must check whether the stage is mandatory first.
            this.IsEnabled = isEnabled;
            // Tells callers whether SettingsContainer differs from the plan's global container;
            // this class does not check that the two agree.
            this.UseCustomSettings = useCustomSettings;
            this.Descriptor = descriptor;
            this.SettingsContainer = settingsContainer;
            // Settings and Stage stay internal, so code outside the assembly sees only the flags,
            // descriptor and container.
            this.Settings = settings;
            this.Stage = stage;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Is stage enabled by settings. Doesn't make sense, if stage is mandatory.
        /// </summary>
        public bool IsEnabled 
        { 
            get { return this.isEnabled; } 
            private set { this.isEnabled = value; } 
        }

        /// <summary>
        /// If true - stage used settings container, that is not same to global settings, false otherwise.
        /// </summary>
        public bool UseCustomSettings 
        { 
            get { return this.useCustomSettings; } 
            private set { this.useCustomSettings = value; }
        }   

        /// <summary>
        /// Stage descriptor.
        /// </summary>
        public StageDescriptor Descriptor 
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
        /// Stage instance.
        /// </summary>
        internal IStage Stage 
        { 
            get { return this.stage; } 
            private set { this.stage = value; }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Written only by the constructor through the private setters.
        /// </summary>
        private bool isEnabled;
        private bool useCustomSettings;
        private StageDescriptor descriptor;
        private ISettingsContainer settingsContainer;
        private ICustomSettings settings;
        private IStage stage;

        #endregion
    }
}
