namespace Scout.Plugins.Notifications.Client.Studio.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.Plugins.Notifications.Client.Studio.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ColorPickerAutomatic {
            get {
                return ResourceManager.GetString("ColorPickerAutomatic", resourceCulture);
            }
        }
        
        public static string ColorPickerStandardColors {
            get {
                return ResourceManager.GetString("ColorPickerStandardColors", resourceCulture);
            }
        }
        
        public static string ColorPickerThemeColors {
            get {
                return ResourceManager.GetString("ColorPickerThemeColors", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_FilterGeofenceEmptyText {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_FilterGeofenceEmptyText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_FilterGroupEmptyText {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_FilterGroupEmptyText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_Mode_InsideGeofenceLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_Mode_InsideGeofenceLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_Mode_InsideGroupLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_Mode_InsideGroupLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_Mode_NoneLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_Mode_NoneLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_Mode_OutsideGeofenceLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_Mode_OutsideGeofenceLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_Mode_OutsideGroupLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_Mode_OutsideGroupLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_NoGeofencesErrorText {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_NoGeofencesErrorText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_NoGroupsErrorText {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_NoGroupsErrorText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_GeofenceFilter_Title {
            get {
                return ResourceManager.GetString("CommonTrigger_GeofenceFilter_Title", resourceCulture);
            }
        }
        
        public static string CommonTrigger_Parameters_MinEventDurationLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_Parameters_MinEventDurationLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_Commands_Title {
            get {
                return ResourceManager.GetString("CommonTrigger_Commands_Title", resourceCulture);
            }
        }
        
        public static string CommonTrigger_Parameters_Title {
            get {
                return ResourceManager.GetString("CommonTrigger_Parameters_Title", resourceCulture);
            }
        }
        
        public static string CommonTrigger_Parameters_Validation_MinEventDurationOutOfRange {
            get {
                return ResourceManager.GetString("CommonTrigger_Parameters_Validation_MinEventDurationOutOfRange", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_AllowedIntervalLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_AllowedIntervalLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Date_FromLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Date_FromLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Date_HeaderText {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Date_HeaderText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Date_ToLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Date_ToLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Date_Validation_BeginEmpty {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Date_Validation_BeginEmpty", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Date_Validation_BeginLaterEnd {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Date_Validation_BeginLaterEnd", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Date_Validation_EndEmpty {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Date_Validation_EndEmpty", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_DisabledLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_DisabledLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_EnabledLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_EnabledLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_FridayLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_FridayLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_HeaderText {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_HeaderText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_MondayLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_MondayLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_SaturdayLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_SaturdayLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_SundayLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_SundayLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_ThursdayLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_ThursdayLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_TuesdayLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_TuesdayLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_Validation_EmptyInterval {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_Validation_EmptyInterval", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Days_WednesdayLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Days_WednesdayLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_IntervalMode_InsideLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_IntervalMode_InsideLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_IntervalMode_NoneLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_IntervalMode_NoneLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_IntervalMode_OutsideLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_IntervalMode_OutsideLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_MinIntervalBetweeEventsLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_MinIntervalBetweeEventsLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Time_FromLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Time_FromLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Time_HeaderText {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Time_HeaderText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Time_ToLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Time_ToLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Time_Validation_BeginLaterEnd {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Time_Validation_BeginLaterEnd", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Time_Validation_EmptyInterval {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Time_Validation_EmptyInterval", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Time_Validation_NonFilteringInterval {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Time_Validation_NonFilteringInterval", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_TimezoneLabel {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_TimezoneLabel", resourceCulture);
            }
        }
        
        public static string CommonTrigger_TimeFilter_Title {
            get {
                return ResourceManager.GetString("CommonTrigger_TimeFilter_Title", resourceCulture);
            }
        }
        
        public static string CommonTrigger_UnitFilter_FilterGroupEmptyText {
            get {
                return ResourceManager.GetString("CommonTrigger_UnitFilter_FilterGroupEmptyText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_UnitFilter_FilterUnitEmptyText {
            get {
                return ResourceManager.GetString("CommonTrigger_UnitFilter_FilterUnitEmptyText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_UnitFilter_Mode_Groups {
            get {
                return ResourceManager.GetString("CommonTrigger_UnitFilter_Mode_Groups", resourceCulture);
            }
        }
        
        public static string CommonTrigger_UnitFilter_Mode_Units {
            get {
                return ResourceManager.GetString("CommonTrigger_UnitFilter_Mode_Units", resourceCulture);
            }
        }
        
        public static string CommonTrigger_UnitFilter_NoGroupsErrorText {
            get {
                return ResourceManager.GetString("CommonTrigger_UnitFilter_NoGroupsErrorText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_UnitFilter_NoUnitsErrorText {
            get {
                return ResourceManager.GetString("CommonTrigger_UnitFilter_NoUnitsErrorText", resourceCulture);
            }
        }
        
        public static string CommonTrigger_UnitFilter_Title {
            get {
                return ResourceManager.GetString("CommonTrigger_UnitFilter_Title", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsSettingsView_Filter_by_impact_force_ {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsSettingsView_Filter_by_impact_force ", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsSettingsView_Filter_by_zone_accident {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsSettingsView_Filter_by_zone_accident", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsSettingsView_By_Conditions {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsSettingsView_By_Conditions", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsTriggerSettingsView_Standing_an_object_in_a_radius {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsTriggerSettingsView_Standing_an_object_in_a_radius", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsTriggerSettingsView_Meters_from_coordinates {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsTriggerSettingsView_Meters_from_coordinates", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsTriggerSettingsView_Sec {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsTriggerSettingsView_Sec", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsTriggerSettingsView_Filter_by_parking_after_road_accident {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsTriggerSettingsView_Filter_by_parking_after_road_accident", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsTriggerSettingsView_For {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsTriggerSettingsView_For", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsTriggerSettingsView_SecondsAfterTriggering {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsTriggerSettingsView_SecondsAfterTriggering", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsTriggerSettingsView_AtLeast {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsTriggerSettingsView_AtLeast", resourceCulture);
            }
        }
        
        public static string CoreNotificationAccidentsSettingsView_The_minimum_impact_force {
            get {
                return ResourceManager.GetString("CoreNotificationAccidentsSettingsView_The_minimum_impact_force", resourceCulture);
            }
        }
        
        public static string DistancePassed_Parameters_DistanceLabel {
            get {
                return ResourceManager.GetString("DistancePassed_Parameters_DistanceLabel", resourceCulture);
            }
        }
        
        public static string DistancePassed_Parameters_MinParkingTimeFromFilterSettings {
            get {
                return ResourceManager.GetString("DistancePassed_Parameters_MinParkingTimeFromFilterSettings", resourceCulture);
            }
        }
        
        public static string DistancePassed_Parameters_MinParkingTimeLabel {
            get {
                return ResourceManager.GetString("DistancePassed_Parameters_MinParkingTimeLabel", resourceCulture);
            }
        }
        
        public static string DistancePassed_Parameters_MinParkingTimeManually {
            get {
                return ResourceManager.GetString("DistancePassed_Parameters_MinParkingTimeManually", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_EventTypeNotSelected {
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_EventTypeNotSelected", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsEmpty {
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsEmpty", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsLarge {
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsLarge", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsSmall {
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsSmall", resourceCulture);
            }
        }
        
        public static string FuelingDefuelingTrigger_Parameters_CheckDefuelingsLabel {
            get {
                return ResourceManager.GetString("FuelingDefuelingTrigger_Parameters_CheckDefuelingsLabel", resourceCulture);
            }
        }
        
        public static string FuelingDefuelingTrigger_Parameters_CheckFuelingsLabel {
            get {
                return ResourceManager.GetString("FuelingDefuelingTrigger_Parameters_CheckFuelingsLabel", resourceCulture);
            }
        }
        
        public static string FuelingDefuelingTrigger_Parameters_EventIgnorePeriodLabel {
            get {
                return ResourceManager.GetString("FuelingDefuelingTrigger_Parameters_EventIgnorePeriodLabel", resourceCulture);
            }
        }
        
        public static string FuelingDefuelingTrigger_Parameters_FromTankVolumeText {
            get {
                return ResourceManager.GetString("FuelingDefuelingTrigger_Parameters_FromTankVolumeText", resourceCulture);
            }
        }
        
        public static string FuelingDefuelingTrigger_Parameters_MinDefuelingVolumeLabel {
            get {
                return ResourceManager.GetString("FuelingDefuelingTrigger_Parameters_MinDefuelingVolumeLabel", resourceCulture);
            }
        }
        
        public static string FuelingDefuelingTrigger_Parameters_MinFuelingVolumeLabel {
            get {
                return ResourceManager.GetString("FuelingDefuelingTrigger_Parameters_MinFuelingVolumeLabel", resourceCulture);
            }
        }
        
        public static string GeofenceEntersTrigger_Parameters_Transition_Label {
            get {
                return ResourceManager.GetString("GeofenceEntersTrigger_Parameters_Transition_Label", resourceCulture);
            }
        }
        
        public static string GeofenceEntersTrigger_Parameters_Transition_NotRequiredText {
            get {
                return ResourceManager.GetString("GeofenceEntersTrigger_Parameters_Transition_NotRequiredText", resourceCulture);
            }
        }
        
        public static string GeofenceEntersTrigger_Parameters_Transition_RequiredText {
            get {
                return ResourceManager.GetString("GeofenceEntersTrigger_Parameters_Transition_RequiredText", resourceCulture);
            }
        }
        
        public static string GeofenceExitsTrigger_Parameters_Transition_Label {
            get {
                return ResourceManager.GetString("GeofenceExitsTrigger_Parameters_Transition_Label", resourceCulture);
            }
        }
        
        public static string GeofenceExitsTrigger_Parameters_Transition_NotRequiredText {
            get {
                return ResourceManager.GetString("GeofenceExitsTrigger_Parameters_Transition_NotRequiredText", resourceCulture);
            }
        }
        
        public static string GeofenceExitsTrigger_Parameters_Transition_RequiredText {
            get {
                return ResourceManager.GetString("GeofenceExitsTrigger_Parameters_Transition_RequiredText", resourceCulture);
            }
        }
        
        public static string InspectionsMhTrigger_Error_InvalidMotorhoursBetween {
            get {
                return ResourceManager.GetString("InspectionsMhTrigger_Error_InvalidMotorhoursBetween", resourceCulture);
            }
        }
        
        public static string InspectionsMhTrigger_Error_InvalidMotorhoursUntil {
            get {
                return ResourceManager.GetString("InspectionsMhTrigger_Error_InvalidMotorhoursUntil", resourceCulture);
            }
        }
        
        public static string InspectionsMhTrigger_Parameters_MotorhoursBetweenInspectionsLabel {
            get {
                return ResourceManager.GetString("InspectionsMhTrigger_Parameters_MotorhoursBetweenInspectionsLabel", resourceCulture);
            }
        }
        
        public static string InspectionsMhTrigger_Parameters_MotorhoursUntilNextInspectionLabel {
            get {
                return ResourceManager.GetString("InspectionsMhTrigger_Parameters_MotorhoursUntilNextInspectionLabel", resourceCulture);
            }
        }
        
        public static string InspectionsTrigger_Error_InvalidMileageBetween {
            get {
                return ResourceManager.GetString("InspectionsTrigger_Error_InvalidMileageBetween", resourceCulture);
            }
        }
        
        public static string InspectionsTrigger_Error_InvalidMileageUntil {
            get {
                return ResourceManager.GetString("InspectionsTrigger_Error_InvalidMileageUntil", resourceCulture);
            }
        }
        
        public static string InspectionsTrigger_Parameters_MileageBetweenInspectionsLabel {
            get {
                return ResourceManager.GetString("InspectionsTrigger_Parameters_MileageBetweenInspectionsLabel", resourceCulture);
            }
        }
        
        public static string InspectionsTrigger_Parameters_MileageUntilNextInspectionLabel {
            get {
                return ResourceManager.GetString("InspectionsTrigger_Parameters_MileageUntilNextInspectionLabel", resourceCulture);
            }
        }
        
        public static string LauncherButton_Title {
            get {
                return ResourceManager.GetString("LauncherButton_Title", resourceCulture);
            }
        }
        
        public static string LauncherSettingsButton_Title {
            get {
                return ResourceManager.GetString("LauncherSettingsButton_Title", resourceCulture);
            }
        }
        
        public static string LogicRuleTrigger_Parameters_AnyRuleNameLabel {
            get {
                return ResourceManager.GetString("LogicRuleTrigger_Parameters_AnyRuleNameLabel", resourceCulture);
            }
        }
        
        public static string LogicRuleTrigger_Parameters_FiltrationGroupLabel {
            get {
                return ResourceManager.GetString("LogicRuleTrigger_Parameters_FiltrationGroupLabel", resourceCulture);
            }
        }
        
        public static string LogicRuleTrigger_Parameters_FiltrationNameLabel {
            get {
                return ResourceManager.GetString("LogicRuleTrigger_Parameters_FiltrationNameLabel", resourceCulture);
            }
        }
        
        public static string Message_BeelineSms_TextLabel {
            get {
                return ResourceManager.GetString("Message_BeelineSms_TextLabel", resourceCulture);
            }
        }
        
        public static string Message_Email_IsHtmlLabel {
            get {
                return ResourceManager.GetString("Message_Email_IsHtmlLabel", resourceCulture);
            }
        }
        
        public static string Message_Email_SubjectLabel {
            get {
                return ResourceManager.GetString("Message_Email_SubjectLabel", resourceCulture);
            }
        }
        
        public static string Message_Email_TextLabel {
            get {
                return ResourceManager.GetString("Message_Email_TextLabel", resourceCulture);
            }
        }
        
        public static string Module_HeaderText {
            get {
                return ResourceManager.GetString("Module_HeaderText", resourceCulture);
            }
        }
        
        public static string Module_Title {
            get {
                return ResourceManager.GetString("Module_Title", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_BuildTrack_Tooltip {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_BuildTrack_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_CollapseAll_Tooltip {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_CollapseAll_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_Delete_Tooltip {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_Delete_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_DeleteAll_Tooltip {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_DeleteAll_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_DeleteAllText {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_DeleteAllText", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_MarkAllAsReadText {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_MarkAllAsReadText", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_MarkAsRead_Tooltip {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_MarkAsRead_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_MarkAsReadAll_Tooltip {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_MarkAsReadAll_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_OpenJournal_Tooltip {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_OpenJournal_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_ShowOnMap_Tooltip {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_ShowOnMap_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationBrowserViewModel_Title {
            get {
                return ResourceManager.GetString("NotificationBrowserViewModel_Title", resourceCulture);
            }
        }
        
        public static string NotificationEditor_ApplyCommand {
            get {
                return ResourceManager.GetString("NotificationEditor_ApplyCommand", resourceCulture);
            }
        }
        
        public static string NotificationEditor_CancelCommand {
            get {
                return ResourceManager.GetString("NotificationEditor_CancelCommand", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_AccountRootTitle {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_AccountRootTitle", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_AddMessageCommand {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_AddMessageCommand", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_AddresseeModeTitle {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_AddresseeModeTitle", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_AddresseeRootTitle {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_AddresseeRootTitle", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_AddVirtualAddresseeCommand {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_AddVirtualAddresseeCommand", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_ContentModeTitle {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_ContentModeTitle", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_CreateDialog_ChannelsLabel {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_CreateDialog_ChannelsLabel", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_CreateDialog_DefaultName {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_CreateDialog_DefaultName", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_CreateDialog_NameLabel {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_CreateDialog_NameLabel", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_CreateDialog_Title {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_CreateDialog_Title", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_DefaultContentCommand {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_DefaultContentCommand", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_DeleteMessageCommand {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_DeleteMessageCommand", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_DeleteVirtualAddresseeCommand {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_DeleteVirtualAddresseeCommand", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_EmployeeRootTitle {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_EmployeeRootTitle", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_FilterAddresseeEmptyText {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_FilterAddresseeEmptyText", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_Grid_ChannelNameColumnHeader {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_Grid_ChannelNameColumnHeader", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_Grid_ChannelTypeNameColumnHeader {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_Grid_ChannelTypeNameColumnHeader", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_Grid_NameColumnHeader {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_Grid_NameColumnHeader", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_NoAddresseesError {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_NoAddresseesError", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_SoundOffText {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_SoundOffText", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_SoundOnText {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_SoundOnText", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_Title {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_Title", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_Validation_NoChannels {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_Validation_NoChannels", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_VirtualAddresseeCreate_EmailLabel {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_VirtualAddresseeCreate_EmailLabel", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_VirtualAddresseeCreate_NameLabel {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_VirtualAddresseeCreate_NameLabel", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_VirtualAddresseeCreate_PhoneNumberLabel {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_VirtualAddresseeCreate_PhoneNumberLabel", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_VirtualAddresseeCreate_Title {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_VirtualAddresseeCreate_Title", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_VirtualAddresseeRootTitle {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_VirtualAddresseeRootTitle", resourceCulture);
            }
        }
        
        public static string NotificationEditor_NameLabel {
            get {
                return ResourceManager.GetString("NotificationEditor_NameLabel", resourceCulture);
            }
        }
        
        public static string NotificationEditor_TriggerPage_Title {
            get {
                return ResourceManager.GetString("NotificationEditor_TriggerPage_Title", resourceCulture);
            }
        }
        
        public static string NotificationEditor_TypeLabel {
            get {
                return ResourceManager.GetString("NotificationEditor_TypeLabel", resourceCulture);
            }
        }
        
        public static string NotificationJournal_SaveToExcel_Error {
            get {
                return ResourceManager.GetString("NotificationJournal_SaveToExcel_Error", resourceCulture);
            }
        }
        
        public static string NotificationJournalView_NotificationJournalView_Объект_ {
            get {
                return ResourceManager.GetString("NotificationJournalView_NotificationJournalView_Объект_", resourceCulture);
            }
        }
        
        public static string NotificationJournalView_ObjectHeader {
            get {
                return ResourceManager.GetString("NotificationJournalView_ObjectHeader", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_Address_Header {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_Address_Header", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_BeginPeriod_Text {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_BeginPeriod_Text", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_BuildTrack_Tooltip {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_BuildTrack_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_Content_Header {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_Content_Header", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_EndPeriod_Text {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_EndPeriod_Text", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_GeneratedAt_Header {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_GeneratedAt_Header", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_LoadExcel_Tooltip {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_LoadExcel_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_Name_Header {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_Name_Header", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_NotificationsCount_Text {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_NotificationsCount_Text", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_Target_Header {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_Target_Header", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_Title {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_Title", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_Type_Header {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_Type_Header", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_UpdateNotifications_Tooltip {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_UpdateNotifications_Tooltip", resourceCulture);
            }
        }
        
        public static string NotificationJournalViewModel_When_Header {
            get {
                return ResourceManager.GetString("NotificationJournalViewModel_When_Header", resourceCulture);
            }
        }
        
        public static string NotificationList_CommandAddTooltip {
            get {
                return ResourceManager.GetString("NotificationList_CommandAddTooltip", resourceCulture);
            }
        }
        
        public static string NotificationList_CommandDeleteTooltip {
            get {
                return ResourceManager.GetString("NotificationList_CommandDeleteTooltip", resourceCulture);
            }
        }
        
        public static string NotificationList_CommandDuplicateTooltip {
            get {
                return ResourceManager.GetString("NotificationList_CommandDuplicateTooltip", resourceCulture);
            }
        }
        
        public static string NotificationList_CommandEditTooltip {
            get {
                return ResourceManager.GetString("NotificationList_CommandEditTooltip", resourceCulture);
            }
        }
        
        public static string NotificationList_CommandRefreshTooltip {
            get {
                return ResourceManager.GetString("NotificationList_CommandRefreshTooltip", resourceCulture);
            }
        }
        
        public static string NotificationList_CreateDialog_NameDefaultText {
            get {
                return ResourceManager.GetString("NotificationList_CreateDialog_NameDefaultText", resourceCulture);
            }
        }
        
        public static string NotificationList_CreateDialog_NameEmptyText {
            get {
                return ResourceManager.GetString("NotificationList_CreateDialog_NameEmptyText", resourceCulture);
            }
        }
        
        public static string NotificationList_CreateDialog_NameLabel {
            get {
                return ResourceManager.GetString("NotificationList_CreateDialog_NameLabel", resourceCulture);
            }
        }
        
        public static string NotificationList_CreateDialog_Title {
            get {
                return ResourceManager.GetString("NotificationList_CreateDialog_Title", resourceCulture);
            }
        }
        
        public static string NotificationList_CreateDialog_TypeLabel {
            get {
                return ResourceManager.GetString("NotificationList_CreateDialog_TypeLabel", resourceCulture);
            }
        }
        
        public static string NotificationList_GridEnabledColumnHeader {
            get {
                return ResourceManager.GetString("NotificationList_GridEnabledColumnHeader", resourceCulture);
            }
        }
        
        public static string NotificationList_GridIsEnabledColumnHeader {
            get {
                return ResourceManager.GetString("NotificationList_GridIsEnabledColumnHeader", resourceCulture);
            }
        }
        
        public static string NotificationList_GridNameColumnHeader {
            get {
                return ResourceManager.GetString("NotificationList_GridNameColumnHeader", resourceCulture);
            }
        }
        
        public static string NotificationList_GridTypeColumnHeader {
            get {
                return ResourceManager.GetString("NotificationList_GridTypeColumnHeader", resourceCulture);
            }
        }
        
        public static string NotificationList_SearchEmptyText {
            get {
                return ResourceManager.GetString("NotificationList_SearchEmptyText", resourceCulture);
            }
        }
        
        public static string NotificationMarker_TrackBeginText {
            get {
                return ResourceManager.GetString("NotificationMarker_TrackBeginText", resourceCulture);
            }
        }
        
        public static string NotificationMarker_TrackEndText {
            get {
                return ResourceManager.GetString("NotificationMarker_TrackEndText", resourceCulture);
            }
        }
        
        public static byte[] NotificationSound_SL {
            get {
                object obj = ResourceManager.GetObject("NotificationSound_SL", resourceCulture);
                return ((byte[])(obj));
            }
        }

        public static System.IO.UnmanagedMemoryStream NotificationSound_Wpf {
            get {
                return ResourceManager.GetStream("NotificationSound_Wpf", resourceCulture);
            }
        }
        
        public static string NotificationsStudioPlugin_InitOnlineDataButton_ToolTip {
            get {
                return ResourceManager.GetString("NotificationsStudioPlugin_InitOnlineDataButton_ToolTip", resourceCulture);
            }
        }
        
        public static string StudioNotificationSettings_MaxMessagesCountLabel {
            get {
                return ResourceManager.GetString("StudioNotificationSettings_MaxMessagesCountLabel", resourceCulture);
            }
        }
        
        public static string StudioNotificationSettings_PlaySound {
            get {
                return ResourceManager.GetString("StudioNotificationSettings_PlaySound", resourceCulture);
            }
        }
        
        public static string Trigger_Accidents_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_Accidents_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_Accidents_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_Accidents_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_Accidents_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_Accidents_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_Alarms_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_Alarms_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_Alarms_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_Alarms_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_Alarms_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_Alarms_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_Breaks_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_Breaks_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_Breaks_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_Breaks_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_Breaks_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_Breaks_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_DistancePassed_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_DistancePassed_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_DistancePassed_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_DistancePassed_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_DistancePassed_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_DistancePassed_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_FuelingDefueling_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_FuelingDefueling_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_FuelingDefueling_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_FuelingDefueling_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_FuelingDefueling_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_FuelingDefueling_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_FuelingDefueling_Params_Validation_MinDefuelingError {
            get {
                return ResourceManager.GetString("Trigger_FuelingDefueling_Params_Validation_MinDefuelingError", resourceCulture);
            }
        }
        
        public static string Trigger_FuelingDefueling_Params_Validation_MinFuelingError {
            get {
                return ResourceManager.GetString("Trigger_FuelingDefueling_Params_Validation_MinFuelingError", resourceCulture);
            }
        }
        
        public static string Trigger_GeofenceEnters_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_GeofenceEnters_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_GeofenceEnters_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_GeofenceEnters_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_GeofenceEnters_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_GeofenceEnters_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_GeofenceExits_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_GeofenceExits_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_GeofenceExits_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_GeofenceExits_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_GeofenceExits_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_GeofenceExits_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_Inspections_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_Inspections_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_Inspections_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_Inspections_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_Inspections_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_Inspections_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_InspectionsMh_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_InspectionsMh_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_InspectionsMh_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_InspectionsMh_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_InspectionsMh_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_InspectionsMh_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_LogicRule_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_LogicRule_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_LogicRule_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_LogicRule_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_LogicRule_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_LogicRule_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_Parkings_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_Parkings_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_Parkings_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_Parkings_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_Parkings_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_Parkings_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_Power_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_Power_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_Power_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_Power_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_Power_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_Power_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_Satellites_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_Satellites_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_Satellites_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_Satellites_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_Satellites_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_Satellites_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_Satellites_Params_MinSatelliteCountLabel {
            get {
                return ResourceManager.GetString("Trigger_Satellites_Params_MinSatelliteCountLabel", resourceCulture);
            }
        }
        
        public static string Trigger_Satellites_Params_Validation_MinSatelliteCount {
            get {
                return ResourceManager.GetString("Trigger_Satellites_Params_Validation_MinSatelliteCount", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedAllowed_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_SpeedAllowed_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedAllowed_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_SpeedAllowed_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedAllowed_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_SpeedAllowed_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedCritical_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_SpeedCritical_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedCritical_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_SpeedCritical_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedCritical_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_SpeedCritical_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedDefiances_Params_AllowedSpeedLabel {
            get {
                return ResourceManager.GetString("Trigger_SpeedDefiances_Params_AllowedSpeedLabel", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedDefiances_Params_CriticalSpeedLabel {
            get {
                return ResourceManager.GetString("Trigger_SpeedDefiances_Params_CriticalSpeedLabel", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedDefiances_Params_NoUseSafeDrivingProfileText {
            get {
                return ResourceManager.GetString("Trigger_SpeedDefiances_Params_NoUseSafeDrivingProfileText", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedDefiances_Params_SafeDrivingProfileLabel {
            get {
                return ResourceManager.GetString("Trigger_SpeedDefiances_Params_SafeDrivingProfileLabel", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedDefiances_Params_SpeedProfileListLabel {
            get {
                return ResourceManager.GetString("Trigger_SpeedDefiances_Params_SpeedProfileListLabel", resourceCulture);
            }
        }
        
        public static string Trigger_SpeedDefiances_Params_Validation_NoSelectedProfiles {
            get {
                return ResourceManager.GetString("Trigger_SpeedDefiances_Params_Validation_NoSelectedProfiles", resourceCulture);
            }
        }
        
        public static string Trigger_UniversalSensor_DefaultContent_Header {
            get {
                return ResourceManager.GetString("Trigger_UniversalSensor_DefaultContent_Header", resourceCulture);
            }
        }
        
        public static string Trigger_UniversalSensor_DefaultContent_LongText {
            get {
                return ResourceManager.GetString("Trigger_UniversalSensor_DefaultContent_LongText", resourceCulture);
            }
        }
        
        public static string Trigger_UniversalSensor_DefaultContent_ShortText {
            get {
                return ResourceManager.GetString("Trigger_UniversalSensor_DefaultContent_ShortText", resourceCulture);
            }
        }
        
        public static string Triggers_UniSensor_DoNotFilterText {
            get {
                return ResourceManager.GetString("Triggers_UniSensor_DoNotFilterText", resourceCulture);
            }
        }
        
        public static string UniSensorTrigger_Parameters_FiltrationNameLabel {
            get {
                return ResourceManager.GetString("UniSensorTrigger_Parameters_FiltrationNameLabel", resourceCulture);
            }
        }
        
        public static string UniSensorTrigger_Parameters_FiltrationSensorGroupLabel {
            get {
                return ResourceManager.GetString("UniSensorTrigger_Parameters_FiltrationSensorGroupLabel", resourceCulture);
            }
        }
        
        public static string UniSensorTrigger_Parameters_FiltrationSensorTypeLabel {
            get {
                return ResourceManager.GetString("UniSensorTrigger_Parameters_FiltrationSensorTypeLabel", resourceCulture);
            }
        }
        
        public static string LogicRuleTrigger_Parameters_BeforeAndInsideGeozoneLabel {
            get {
                return ResourceManager.GetString("LogicRuleTrigger_Parameters_BeforeAndInsideGeozoneLabel", resourceCulture);
            }
        }
        
        public static string LogicRuleTrigger_Parameters_GeozoneEventGroupLabel {
            get {
                return ResourceManager.GetString("LogicRuleTrigger_Parameters_GeozoneEventGroupLabel", resourceCulture);
            }
        }
        
        public static string LogicRuleTrigger_Parameters_OnlyInsideGeozoneLabel {
            get {
                return ResourceManager.GetString("LogicRuleTrigger_Parameters_OnlyInsideGeozoneLabel", resourceCulture);
            }
        }
        
        public static string UniSensorTrigger_Parameters_BeforeAndInsideGeozoneLabel {
            get {
                return ResourceManager.GetString("UniSensorTrigger_Parameters_BeforeAndInsideGeozoneLabel", resourceCulture);
            }
        }
        
        public static string UniSensorTrigger_Parameters_GeozoneEventGroupLabel {
            get {
                return ResourceManager.GetString("UniSensorTrigger_Parameters_GeozoneEventGroupLabel", resourceCulture);
            }
        }
        
        public static string UniSensorTrigger_Parameters_OnlyInsideGeozoneLabel {
            get {
                return ResourceManager.GetString("UniSensorTrigger_Parameters_OnlyInsideGeozoneLabel", resourceCulture);
            }
        }
        
        public static string MapEvents_CaptionText {
            get {
                return ResourceManager.GetString("MapEvents_CaptionText", resourceCulture);
            }
        }
        
        public static string NotificationBrowser_CaptionText {
            get {
                return ResourceManager.GetString("NotificationBrowser_CaptionText", resourceCulture);
            }
        }
        
        public static string NotificationBrowser_IncomingEventsTimeText {
            get {
                return ResourceManager.GetString("NotificationBrowser_IncomingEventsTimeText", resourceCulture);
            }
        }
        
        public static string NotificationBrowser_WholePeriodCaptionText {
            get {
                return ResourceManager.GetString("NotificationBrowser_WholePeriodCaptionText", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_Email {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_Email", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_EmptyMaskText {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_EmptyMaskText", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_Name {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_Name", resourceCulture);
            }
        }
        
        public static string NotificationEditor_MessagesPage_PhoneNumber {
            get {
                return ResourceManager.GetString("NotificationEditor_MessagesPage_PhoneNumber", resourceCulture);
            }
        }
        
        public static string Notifications_Draft_ReceiveTimeText {
            get {
                return ResourceManager.GetString("Notifications_Draft_ReceiveTimeText", resourceCulture);
            }
        }
    }
}
