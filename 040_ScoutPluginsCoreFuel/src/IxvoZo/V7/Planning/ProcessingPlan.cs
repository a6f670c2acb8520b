/*
 * Bundles a complete processing plan: the IDs of the global settings it uses, the container built
 * from those globals, the main settings, one resampler item, one detector item and a list of stage
 * items. The internal constructor stores each argument as given and the private setters are used
 * nowhere else, so a built plan stays fixed. The lists are kept by reference rather than copied,
 * so anyone still holding a mutable list behind an IReadOnlyList can change what the plan exposes.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning
{
    /// <summary>
    /// Describes full processing plan for IxvoZo.
    /// </summary>
    public sealed class ProcessingPlan
    {
        #region Construct/destruct

        /// <summary>
        /// The usedGlobalSettings argument becomes GlobalSettingIds. Nothing is validated, so null
        /// or empty lists are stored as is, and an empty stage list simply gives a plan with no
        /// stages.
        /// </summary>
        internal ProcessingPlan(IReadOnlyList<string> usedGlobalSettings, ISettingsContainer globalSettingsContainer, MainSettings settings, ResamplerPlanItem resamplerPlanItem, DetectorPlanItem detectorPlanItem, IReadOnlyList<StagePlanItem> stagePlanItems)
        {
            this.GlobalSettingIds = usedGlobalSettings;
            this.GlobalSettingsContainer = globalSettingsContainer;
            this.Settings = settings;
            this.ResamplerPlanItem = resamplerPlanItem;
            this.DetectorPlanItem = detectorPlanItem;
            this.StagePlanItems = stagePlanItems;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting IDs, that is used in the plan.
        /// </summary>
        public IReadOnlyList<string> GlobalSettingIds 
        { 
            get { return this.globalSettingIds; } 
            private set { this.globalSettingIds = value; } 
        }

        /// <summary>
        /// Settings container with data from globals settings.
        /// </summary>
        public ISettingsContainer GlobalSettingsContainer 
        { 
            get { return this.globalSettingsContainer; }
            private set { this.globalSettingsContainer = value; } 
        }

        /// <summary>
        /// Main settings version.
        /// </summary>
        internal MainSettings Settings 
        { 
            get { return this.settings; } 
            private set { this.settings = value; }
        }

        /// <summary>
        /// Resmapler plan item.
        /// </summary>
        public ResamplerPlanItem ResamplerPlanItem
        {
            get { return this.resamplerPlanItem; }
            private set { this.resamplerPlanItem = value; }
        }

        /// <summary>
        /// Detector plan item.
        /// </summary>
        public DetectorPlanItem DetectorPlanItem
        {
            get { return this.detectorPlanItem; }
            private set { this.detectorPlanItem = value; }
        }

        /// <summary>
        /// List of plan items.
        /// </summary>
        public IReadOnlyList<StagePlanItem> StagePlanItems
        {
            get { return this.stagePlanItems; }
            private set { this.stagePlanItems = value; }
        }
        #endregion


        #region Fields

        /// <summary>
        /// The resampler and detector are single references while stages are a list, so a plan
        /// holds at most one resampler item and one detector item.
        /// </summary>
        private IReadOnlyList<string> globalSettingIds;
        private ISettingsContainer globalSettingsContainer;
        private MainSettings settings;
        private ResamplerPlanItem resamplerPlanItem;
        private DetectorPlanItem detectorPlanItem;
        private IReadOnlyList<StagePlanItem> stagePlanItems;

        #endregion
    }
}
