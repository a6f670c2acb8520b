namespace Scout.Plugins.Core.Client.Manager.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Port.
        /// </summary>
        public static string TerminalsGatewayInstanceMainView_EditPortToolTip {
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceMainView_EditPortToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh Ports.
        /// </summary>
        public static string TerminalsGatewayInstanceMainView_RefreshPortsToolTip {
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceMainView_RefreshPortsToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove Port.
        /// </summary>
        public static string TerminalsGatewayInstanceMainView_RemovePortToolTip {
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceMainView_RemovePortToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting...
        /// </summary>
        public static string TerminalsGatewayInstanceMainView_WaitingText {
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceMainView_WaitingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add, Remove, or Move Terminals.
        /// </summary>
        public static string TerminalsGatewayInstanceMainView_WizardTerminalsCommandToolTip {
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceMainView_WizardTerminalsCommandToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port Settings.
        /// </summary>
        public static string TerminalsGatewayInstanceMainViewModel_PortSettings {
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceMainViewModel_PortSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Instance.
        /// </summary>
        public static string TerminalsGatewayModule_AddInstance {
            get {
                return ResourceManager.GetString("TerminalsGatewayModule_AddInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove Instance.
        /// </summary>
        public static string TerminalsGatewayModule_RemoveInstance {
            get {
                return ResourceManager.GetString("TerminalsGatewayModule_RemoveInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Terminals Gateway.
        /// </summary>
        public static string TerminalsGatewayModule_TerminalsGateway {
            get {
                return ResourceManager.GetString("TerminalsGatewayModule_TerminalsGateway", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Terminals Gateway ensures communication with one or several Terminals..
        /// </summary>
        public static string TerminalsGatewayModule_TerminalsGatewayDescription {
            get {
                return ResourceManager.GetString("TerminalsGatewayModule_TerminalsGatewayDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Terminals Gateway Statistics.
        /// </summary>
        public static string TerminalsGatewayModule_TerminalsGatewayStatisticsHeader {
            get {
                return ResourceManager.GetString("TerminalsGatewayModule_TerminalsGatewayStatisticsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Terminals.
        /// </summary>
        public static string TerminalsMovePageViewModel_PageTitle {
            get {
                return ResourceManager.GetString("TerminalsMovePageViewModel_PageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are one or more new terminals. Would you like to also move operations involving the terminals?.
        /// </summary>
        public static string TerminalsOrUnitsInvolvingOperations_QuestionNewObjects {
            get {
                return ResourceManager.GetString("TerminalsOrUnitsInvolvingOperations_QuestionNewObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are one or more removed terminals or units. Would you like to also move operations involving the terminals or units?.
        /// </summary>
        public static string TerminalsOrUnitsInvolvingOperations_QuestionRemovedObjects {
            get {
                return ResourceManager.GetString("TerminalsOrUnitsInvolvingOperations_QuestionRemovedObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check All.
        /// </summary>
        public static string TerminalsPageView_CheckAllButtonText {
            get {
                return ResourceManager.GetString("TerminalsPageView_CheckAllButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All terminals will receive an update..
        /// </summary>
        public static string TerminalsPageView_CheckAllButtonText1 {
            get {
                return ResourceManager.GetString("TerminalsPageView_CheckAllButtonText1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uncheck All.
        /// </summary>
        public static string TerminalsPageView_UncheckAllButtonText {
            get {
                return ResourceManager.GetString("TerminalsPageView_UncheckAllButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No terminal will receive an update..
        /// </summary>
        public static string TerminalsPageView_UncheckAllButtonText1 {
            get {
                return ResourceManager.GetString("TerminalsPageView_UncheckAllButtonText1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Terminals.
        /// </summary>
        public static string TerminalsPageViewModel_PageTitle {
            get {
                return ResourceManager.GetString("TerminalsPageViewModel_PageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Terminals.
        /// </summary>
        public static string TerminalsPageViewModel_PageTitle1 {
            get {
                return ResourceManager.GetString("TerminalsPageViewModel_PageTitle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active Terminals:.
        /// </summary>
        public static string TerminalsStatisticsView_ActiveTerminalsLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_ActiveTerminalsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new terminals gateway.
        /// </summary>
        public static string TerminalsStatisticsView_AddCommandTooltip {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_AddCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Update Firmware:.
        /// </summary>
        public static string TerminalsStatisticsView_AutoUpdateFirmware {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_AutoUpdateFirmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can Receive:.
        /// </summary>
        public static string TerminalsStatisticsView_CanReceive {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_CanReceive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can Send:.
        /// </summary>
        public static string TerminalsStatisticsView_CanSend {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_CanSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection Status:.
        /// </summary>
        public static string TerminalsStatisticsView_ConnectionStatusLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_ConnectionStatusLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Core Status:.
        /// </summary>
        public static string TerminalsStatisticsView_CoreStatusLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_CoreStatusLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database Size:.
        /// </summary>
        public static string TerminalsStatisticsView_DatabaseSizeLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_DatabaseSizeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete the selected terminals gateway.
        /// </summary>
        public static string TerminalsStatisticsView_DeleteCommandTooltip {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_DeleteCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description:.
        /// </summary>
        public static string TerminalsStatisticsView_DescriptionLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_DescriptionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Count:.
        /// </summary>
        public static string TerminalsStatisticsView_ErrorCountLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_ErrorCountLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to the selected terminals gateway.
        /// </summary>
        public static string TerminalsStatisticsView_GoToTerminalsGatewayCommandTooltip {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_GoToTerminalsGatewayCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Memory Used:.
        /// </summary>
        public static string TerminalsStatisticsView_MemoryUsedLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_MemoryUsedLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name:.
        /// </summary>
        public static string TerminalsStatisticsView_NameLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_NameLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh statistics.
        /// </summary>
        public static string TerminalsStatisticsView_RefreshCommandTooltip {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_RefreshCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Address:.
        /// </summary>
        public static string TerminalsStatisticsView_ServerAddressLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_ServerAddressLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Time:.
        /// </summary>
        public static string TerminalsStatisticsView_StartTimeLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_StartTimeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Terminals:.
        /// </summary>
        public static string TerminalsStatisticsView_TotalTerminalsLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_TotalTerminalsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up Time:.
        /// </summary>
        public static string TerminalsStatisticsView_UpTimeLabel {
            get {
                return ResourceManager.GetString("TerminalsStatisticsView_UpTimeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move selected terminals to another terminals gateway.
        /// </summary>
        public static string TerminalsViewModel_MoveCommandTooltip {
            get {
                return ResourceManager.GetString("TerminalsViewModel_MoveCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Give another operator in packages access to at least one of the filtered terminals.
        ///
        ///.
        /// </summary>
        public static string TerminalsViewModel_ShareCommandTooltip {
            get {
                return ResourceManager.GetString("TerminalsViewModel_ShareCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add, Remove, or Move Terminals from terminals gateways..
        /// </summary>
        public static string TerminalsViewModel_WizardTerminalsCommandTooltip {
            get {
                return ResourceManager.GetString("TerminalsViewModel_WizardTerminalsCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The terminals gateway service did not respond..
        /// </summary>
        public static string TerminalTabViewModel_AddGroup_NullResponseReceivedDialogMessage {
            get {
                return ResourceManager.GetString("TerminalTabViewModel_AddGroup_NullResponseReceivedDialogMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to But it does not create any objects..
        /// </summary>
        public static string TerminalTabViewModel_SearchPlaceholderText {
            get {
                return ResourceManager.GetString("TerminalTabViewModel_SearchPlaceholderText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to this terminal&apos;s unit.
        /// </summary>
        public static string TerminalView_GoToUnitCommandTooltip {
            get {
                return ResourceManager.GetString("TerminalView_GoToUnitCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max. Queue Size.
        /// </summary>
        public static string TranslationConfiguration_MaxQueueSize {
            get {
                return ResourceManager.GetString("TranslationConfiguration_MaxQueueSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Zone:.
        /// </summary>
        public static string UnitInformation_TimeZoneLabel {
            get {
                return ResourceManager.GetString("UnitInformation_TimeZoneLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display All Units.
        /// </summary>
        public static string UnitLicenseFilterOption_Text_ShowAllUnits {
            get {
                return ResourceManager.GetString("UnitLicenseFilterOption_Text_ShowAllUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only Units With Licenses.
        /// </summary>
        public static string UnitLicenseFilterOption_Text_UnitsWithLicenses {
            get {
                return ResourceManager.GetString("UnitLicenseFilterOption_Text_UnitsWithLicenses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only Units Without Licenses.
        /// </summary>
        public static string UnitLicenseFilterOption_Text_UnitsWithoutLicenses {
            get {
                return ResourceManager.GetString("UnitLicenseFilterOption_Text_UnitsWithoutLicenses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General Properties.
        /// </summary>
        public static string UnitMassEditView_CorePropertiesTitle_Text {
            get {
                return ResourceManager.GetString("UnitMassEditView_CorePropertiesTitle_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string UnitNotesView_ButtonText {
            get {
                return ResourceManager.GetString("UnitNotesView_ButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string UnitNotesView_Search {
            get {
                return ResourceManager.GetString("UnitNotesView_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From.
        /// </summary>
        public static string UnitNotesView_SearchNotesLabelFrom {
            get {
                return ResourceManager.GetString("UnitNotesView_SearchNotesLabelFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To.
        /// </summary>
        public static string UnitNotesView_SearchNotesLabelTo {
            get {
                return ResourceManager.GetString("UnitNotesView_SearchNotesLabelTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notes.
        /// </summary>
        public static string UnitNotesView_Title {
            get {
                return ResourceManager.GetString("UnitNotesView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit Notes.
        /// </summary>
        public static string UnitNotesView_Tooltip {
            get {
                return ResourceManager.GetString("UnitNotesView_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot Save Changes. Verify the provided unit values are accurate and complete..
        /// </summary>
        public static string Units_UpdateUnitError {
            get {
                return ResourceManager.GetString("Units_UpdateUnitError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display All Units.
        /// </summary>
        public static string UnitsBindingPageViewModel_FilterComboBox_ShowAll {
            get {
                return ResourceManager.GetString("UnitsBindingPageViewModel_FilterComboBox_ShowAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Units With Licensing Platform.
        /// </summary>
        public static string UnitsBindingPageViewModel_FilterComboBox_ShowLicensing {
            get {
                return ResourceManager.GetString("UnitsBindingPageViewModel_FilterComboBox_ShowLicensing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Units Without Licensing Platform.
        /// </summary>
        public static string UnitsBindingPageViewModel_FilterComboBox_ShowNotLicensing {
            get {
                return ResourceManager.GetString("UnitsBindingPageViewModel_FilterComboBox_ShowNotLicensing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deleting selected items....
        /// </summary>
        public static string UnitsModule_UnitsBusyIndicatorDeleting {
            get {
                return ResourceManager.GetString("UnitsModule_UnitsBusyIndicatorDeleting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading applicable items....
        /// </summary>
        public static string UnitsModule_UnitsBusyIndicatorLoading {
            get {
                return ResourceManager.GetString("UnitsModule_UnitsBusyIndicatorLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving modified items....
        /// </summary>
        public static string UnitsModule_UnitsBusyIndicatorSaving {
            get {
                return ResourceManager.GetString("UnitsModule_UnitsBusyIndicatorSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Units.
        /// </summary>
        public static string UnitsMovePageViewModel_PageTitle {
            get {
                return ResourceManager.GetString("UnitsMovePageViewModel_PageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check All.
        /// </summary>
        public static string UnitsPageView_CheckAllButtonText {
            get {
                return ResourceManager.GetString("UnitsPageView_CheckAllButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uncheck All.
        /// </summary>
        public static string UnitsPageView_UncheckAllButtonText {
            get {
                return ResourceManager.GetString("UnitsPageView_UncheckAllButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Units.
        /// </summary>
        public static string UnitsPageViewModel_PageTitle {
            get {
                return ResourceManager.GetString("UnitsPageViewModel_PageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Recalculation Date.
        /// </summary>
        public static string UnitsRecalculationDatePageViewModel_PageTitle {
            get {
                return ResourceManager.GetString("UnitsRecalculationDatePageViewModel_PageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Units Recalculated.
        /// </summary>
        public static string UnitsRecalculationPageViewModel_PageTitle {
            get {
                return ResourceManager.GetString("UnitsRecalculationPageViewModel_PageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View this Terminal.
        /// </summary>
        public static string UnitsView_GoToTerminalCommandTooltip {
            get {
                return ResourceManager.GetString("UnitsView_GoToTerminalCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Terminals.
        /// </summary>
        public static string UnitsViewModel_AddTerminalsTitle {
            get {
                return ResourceManager.GetString("UnitsViewModel_AddTerminalsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Terminal.
        /// </summary>
        public static string UnitsViewModel_AddTerminalTitle {
            get {
                return ResourceManager.GetString("UnitsViewModel_AddTerminalTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Unit.
        /// </summary>
        public static string UnitsViewModel_AddUnitTitle {
            get {
                return ResourceManager.GetString("UnitsViewModel_AddUnitTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Many Units.
        /// </summary>
        public static string UnitsViewModel_EditManyCommandTooltip {
            get {
                return ResourceManager.GetString("UnitsViewModel_EditManyCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Terminal.
        /// </summary>
        public static string UnitsViewModel_EditTerminalTitle {
            get {
                return ResourceManager.GetString("UnitsViewModel_EditTerminalTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Unit.
        /// </summary>
        public static string UnitsViewModel_EditUnitTitle {
            get {
                return ResourceManager.GetString("UnitsViewModel_EditUnitTitle", resourceCulture);
            }
        }
    }
}
