namespace Scout.Plugins.Core.Client.Manager.Properties {
    public partial class Resources {
        
        public static string ScoutDataProtocolConfiguration_UseTerminalAutoCreationOff {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ScoutDataProtocolConfiguration_UseTerminalAutoCreationOff", resourceCulture);
            }
        }
        
        public static string ScoutDataProtocolConfiguration_UseTerminalAutoCreationOn {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ScoutDataProtocolConfiguration_UseTerminalAutoCreationOn", resourceCulture);
            }
        }
        
        public static string SearchViewModel_SearchPlaceholderText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SearchViewModel_SearchPlaceholderText", resourceCulture);
            }
        }
        
        public static string SelectScopePageViewModel_PageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectScopePageViewModel_PageTitle", resourceCulture);
            }
        }
        
        public static string SimpleAddManyTerminalsViewModel_SelectAllNotificationText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SimpleAddManyTerminalsViewModel_SelectAllNotificationText", resourceCulture);
            }
        }
        
        public static string SimpleEditTerminalViewModel_SelectAllNotificationText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SimpleEditTerminalViewModel_SelectAllNotificationText", resourceCulture);
            }
        }
        
        public static string SimpleEditUnitViewModel_SelectAllNotificationText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SimpleEditUnitViewModel_SelectAllNotificationText", resourceCulture);
            }
        }
        
        public static string Statistic_General {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Statistic_General", resourceCulture);
            }
        }
        
        public static string Statistics_ByGroups {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Statistics_ByGroups", resourceCulture);
            }
        }
        
        public static string StatisticsItemViewModel_Connected {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticsItemViewModel_Connected", resourceCulture);
            }
        }
        
        public static string StatisticsItemViewModel_Disabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticsItemViewModel_Disabled", resourceCulture);
            }
        }
        
        public static string StatisticsItemViewModel_Disconnected {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticsItemViewModel_Disconnected", resourceCulture);
            }
        }
        
        public static string StatisticsItemViewModel_Enabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticsItemViewModel_Enabled", resourceCulture);
            }
        }
        
        public static string StatisticsItemViewModel_MemoryStatusFormat {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticsItemViewModel_MemoryStatusFormat", resourceCulture);
            }
        }
        
        public static string StatisticsItemViewModel_NoData {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticsItemViewModel_NoData", resourceCulture);
            }
        }
        
        public static string StatisticsRecommendedVersionError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticsRecommendedVersionError", resourceCulture);
            }
        }
        
        public static string StatisticView_AssignedCompanyColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_AssignedCompanyColumnHeader", resourceCulture);
            }
        }
        
        public static string StatisticView_Firmware {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_Firmware", resourceCulture);
            }
        }
        
        public static string StatisticView_FirmwareColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_FirmwareColumnHeader", resourceCulture);
            }
        }
        
        public static string StatisticView_FirmwareVersionsColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_FirmwareVersionsColumnHeader", resourceCulture);
            }
        }
        
        public static string StatisticView_HardwareVersion {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_HardwareVersion", resourceCulture);
            }
        }
        
        public static string StatisticView_HardwareVersionsColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_HardwareVersionsColumnHeader", resourceCulture);
            }
        }
        
        public static string StatisticView_LoaderVersion {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_LoaderVersion", resourceCulture);
            }
        }
        
        public static string StatisticView_LoaderVersionsColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_LoaderVersionsColumnHeader", resourceCulture);
            }
        }
        
        public static string StatisticView_MostPopularFirmware {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_MostPopularFirmware", resourceCulture);
            }
        }
        
        public static string StatisticView_Pieces {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_Pieces", resourceCulture);
            }
        }
        
        public static string StatisticView_RatioColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_RatioColumnHeader", resourceCulture);
            }
        }
        
        public static string StatisticView_RecommendedVersion {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_RecommendedVersion", resourceCulture);
            }
        }
        
        public static string StatisticView_RecommendedVersionHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_RecommendedVersionHeader", resourceCulture);
            }
        }
        
        public static string StatisticView_Statistics {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_Statistics", resourceCulture);
            }
        }
        
        public static string StatisticView_TerminalsColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_TerminalsColumnHeader", resourceCulture);
            }
        }
        
        public static string StatisticView_TimeOfLastMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_TimeOfLastMessage", resourceCulture);
            }
        }
        
        public static string StatisticView_Total {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_Total", resourceCulture);
            }
        }
        
        public static string StatisticView_TypeOfEquipment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_TypeOfEquipment", resourceCulture);
            }
        }
        
        public static string StatisticView_TypeOfEquipmentHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticView_TypeOfEquipmentHeader", resourceCulture);
            }
        }
        
        public static string StatisticViewModel_BusyIndicatorLoading {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticViewModel_BusyIndicatorLoading", resourceCulture);
            }
        }
        
        public static string StatisticViewModel_Other {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticViewModel_Other", resourceCulture);
            }
        }
        
        public static string StatisticViewModel_Unknown {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatisticViewModel_Unknown", resourceCulture);
            }
        }
        
        public static string StatusBar_TrminalsCountingString__from {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatusBar_TrminalsCountingString__from", resourceCulture);
            }
        }
        
        public static string StatusBar_TrminalsCountingString_Terminals_Online {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatusBar_TrminalsCountingString_Terminals_Online", resourceCulture);
            }
        }
        
        public static string StatusBar_UsersCountingStatusString_DispatchersOnline {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatusBar_UsersCountingStatusString_DispatchersOnline", resourceCulture);
            }
        }
        
        public static string StatusBar_UsersCountingStatusString_from {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("StatusBar_UsersCountingStatusString_from", resourceCulture);
            }
        }
        
        public static string Template_Rmwf {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Template_Rmwf", resourceCulture);
            }
        }
        
        public static string Terminal_EnableAutoUpdateFirmware {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminal_EnableAutoUpdateFirmware", resourceCulture);
            }
        }
        
        public static string Terminal_LogDisableText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminal_LogDisableText", resourceCulture);
            }
        }
        
        public static string Terminal_LogEnableText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminal_LogEnableText", resourceCulture);
            }
        }
        
        public static string TerminalEdit_ForbidDataReceive {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalEdit_ForbidDataReceive", resourceCulture);
            }
        }
        
        public static string TerminalLicenseFilterOption_Text_Show_all_terminals {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalLicenseFilterOption_Text_Show_all_terminals", resourceCulture);
            }
        }
        
        public static string TerminalLicenseFilterOption_Text_TerminalsWithLicenses {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalLicenseFilterOption_Text_TerminalsWithLicenses", resourceCulture);
            }
        }
        
        public static string TerminalLicenseFilterOption_Text_TerminalsWithoutLicenses {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalLicenseFilterOption_Text_TerminalsWithoutLicenses", resourceCulture);
            }
        }
        
        public static string TerminalLicensePreviewViewModel_UnifiedNameForCoreLicenses {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalLicensePreviewViewModel_UnifiedNameForCoreLicenses", resourceCulture);
            }
        }
        
        public static string TerminalLicensesView_BindToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalLicensesView_BindToolTip", resourceCulture);
            }
        }
        
        public static string TerminalLicensesView_MapToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalLicensesView_MapToolTip", resourceCulture);
            }
        }
        
        public static string Terminals_ConfigAccess_AdminOnly {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminals_ConfigAccess_AdminOnly", resourceCulture);
            }
        }
        
        public static string Terminals_ConfigAccess_AdminOwner {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminals_ConfigAccess_AdminOwner", resourceCulture);
            }
        }
        
        public static string Terminals_ConfigAccess_Any {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminals_ConfigAccess_Any", resourceCulture);
            }
        }
        
        public static string Terminals_ConfigAccess_ShortTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminals_ConfigAccess_ShortTitle", resourceCulture);
            }
        }
        
        public static string Terminals_ConfigAccess_Title {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminals_ConfigAccess_Title", resourceCulture);
            }
        }
        
        public static string Terminals_CreateTerminalsPartialError {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminals_CreateTerminalsPartialError", resourceCulture);
            }
        }
        
        public static string Terminals_UpdateTerminalError {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Terminals_UpdateTerminalError", resourceCulture);
            }
        }
        
        public static string TerminalsAssignPageViewModel_PageTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsAssignPageViewModel_PageTitle", resourceCulture);
            }
        }
        
        public static string TerminalsBindingPageViewModel_FilterComboBox_ShowAll {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsBindingPageViewModel_FilterComboBox_ShowAll", resourceCulture);
            }
        }
        
        public static string TerminalsBindingPageViewModel_FilterComboBox_ShowLicensing {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsBindingPageViewModel_FilterComboBox_ShowLicensing", resourceCulture);
            }
        }
        
        public static string TerminalsBindingPageViewModel_FilterComboBox_ShowNotLicensing {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsBindingPageViewModel_FilterComboBox_ShowNotLicensing", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstance_InstanceNotAvailableText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstance_InstanceNotAvailableText", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstance_StartTimeStatusBar {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstance_StartTimeStatusBar", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstance_TerminalsConnectedFromStatusBar {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstance_TerminalsConnectedFromStatusBar", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstance_TerminalsConnectedStatusBar {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstance_TerminalsConnectedStatusBar", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstance_TotalMessagesStatusBar {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstance_TotalMessagesStatusBar", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstance_UpTimeStatusBar {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstance_UpTimeStatusBar", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceEditView_CanReceive {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceEditView_CanReceive", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceEditView_CanSend {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceEditView_CanSend", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceEditView_CheckLogin {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceEditView_CheckLogin", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceEditView_InstanceDescription {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceEditView_InstanceDescription", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceEditView_InstanceLogin {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceEditView_InstanceLogin", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceEditView_InstanceName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceEditView_InstanceName", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceEditView_InstancePassword {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceEditView_InstancePassword", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceEditView_InstanceServerAddress {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceEditView_InstanceServerAddress", resourceCulture);
            }
        }
        
        public static string TerminalsGatewayInstanceMainView_AddPortToolTip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TerminalsGatewayInstanceMainView_AddPortToolTip", resourceCulture);
            }
        }
    }
}
