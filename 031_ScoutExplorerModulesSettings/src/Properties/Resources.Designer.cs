namespace Scout.Explorer.Modules.Settings.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Scout.Explorer.Modules.Settings.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string Controller_Title
        {
            get { return ResourceManager.GetString("Controller_Title", resourceCulture); }
        }

        public static string GeneralSettings_LanguageLabel
        {
            get { return ResourceManager.GetString("GeneralSettings_LanguageLabel", resourceCulture); }
        }

        public static string GeneralSettings_RestartNotificationText
        {
            get { return ResourceManager.GetString("GeneralSettings_RestartNotificationText", resourceCulture); }
        }

        public static string GeneralSettings_RestartNotificationTitle
        {
            get { return ResourceManager.GetString("GeneralSettings_RestartNotificationTitle", resourceCulture); }
        }

        public static string GeneralSettings_Title
        {
            get { return ResourceManager.GetString("GeneralSettings_Title", resourceCulture); }
        }

        public static string Module_Title
        {
            get { return ResourceManager.GetString("Module_Title", resourceCulture); }
        }

        public static string ViewSettings_AnimationGroupHeader
        {
            get { return ResourceManager.GetString("ViewSettings_AnimationGroupHeader", resourceCulture); }
        }

        public static string ViewSettings_GlobalScaleGroupBoxHeader
        {
            get { return ResourceManager.GetString("ViewSettings_GlobalScaleGroupBoxHeader", resourceCulture); }
        }

        public static string ViewSettings_GlobalScaleValueText
        {
            get { return ResourceManager.GetString("ViewSettings_GlobalScaleValueText", resourceCulture); }
        }

        public static string ViewSettings_GroupingMinUnitsCount
        {
            get { return ResourceManager.GetString("ViewSettings_GroupingMinUnitsCount", resourceCulture); }
        }

        public static string ViewSettings_HideUnitsAfterTrackShowedLabel
        {
            get { return ResourceManager.GetString("ViewSettings_HideUnitsAfterTrackShowedLabel", resourceCulture); }
        }

        public static string ViewSettings_IconSize128
        {
            get { return ResourceManager.GetString("ViewSettings_IconSize128", resourceCulture); }
        }

        public static string ViewSettings_IconSize32
        {
            get { return ResourceManager.GetString("ViewSettings_IconSize32", resourceCulture); }
        }

        public static string ViewSettings_IconSize64
        {
            get { return ResourceManager.GetString("ViewSettings_IconSize64", resourceCulture); }
        }

        public static string ViewSettings_IsSmoothZoomEnabled
        {
            get { return ResourceManager.GetString("ViewSettings_IsSmoothZoomEnabled", resourceCulture); }
        }

        public static string ViewSettings_IsUnitsGroupingEnabledLabel
        {
            get { return ResourceManager.GetString("ViewSettings_IsUnitsGroupingEnabledLabel", resourceCulture); }
        }

        public static string ViewSettings_IsUnitsLayerAnimatedLabel
        {
            get { return ResourceManager.GetString("ViewSettings_IsUnitsLayerAnimatedLabel", resourceCulture); }
        }

        public static string ViewSettings_MaximalAnimationIntervalLabel
        {
            get { return ResourceManager.GetString("ViewSettings_MaximalAnimationIntervalLabel", resourceCulture); }
        }

        public static string ViewSettings_OnlineDataRequestIntervalLabel
        {
            get { return ResourceManager.GetString("ViewSettings_OnlineDataRequestIntervalLabel", resourceCulture); }
        }

        public static string ViewSettings_ShowSpeedPreciselyLabel
        {
            get { return ResourceManager.GetString("ViewSettings_ShowSpeedPreciselyLabel", resourceCulture); }
        }

        public static string ViewSettings_Title
        {
            get { return ResourceManager.GetString("ViewSettings_Title", resourceCulture); }
        }

        public static string ViewSettings_UnitsGroupingGroupHeader
        {
            get { return ResourceManager.GetString("ViewSettings_UnitsGroupingGroupHeader", resourceCulture); }
        }
    }
}
