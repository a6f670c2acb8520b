namespace Scout.Plugins.Core.Client.Manager.Properties {
    public partial class Resources {
        
        public static string GridColumnsEditor_ConnectionDateTimeColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_ConnectionDateTimeColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_DescriptionColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_DescriptionColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_FirmwareVersionColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_FirmwareVersionColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_IndexColumnName {
            get {
                return ResourceManager.GetString("GridColumnsEditor_IndexColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_IpAddressColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_IpAddressColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_MessageTimeColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_MessageTimeColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_NameColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_NameColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_NavigationTimeColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_NavigationTimeColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_Number {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_Number", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_PowerSensorColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_PowerSensorColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_ProtocolCodeColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_ProtocolCodeColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_SattelitesColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_SattelitesColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_SerialIdColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_SerialIdColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_SimNumberColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_SimNumberColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_SpeedColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_SpeedColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_StateNumberColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_StateNumberColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_StatusColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_StatusColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_TerminalIdColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_TerminalIdColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_TrackingColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_TrackingColumnName", resourceCulture);
            }
        }
        
        public static string GridColumnsEditor_UnitNameColumnName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GridColumnsEditor_UnitNameColumnName", resourceCulture);
            }
        }
        
        public static string LicenseScopeMapsViewModel_LimitError {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseScopeMapsViewModel_LimitError", resourceCulture);
            }
        }
        
        public static string LicenseScopeMapsViewModel_Title {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseScopeMapsViewModel_Title", resourceCulture);
            }
        }
        
        public static string LicenseShow_ConfigurationLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseShow_ConfigurationLabel", resourceCulture);
            }
        }
        
        public static string LicenseShowView_ActivationDate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseShowView_ActivationDate", resourceCulture);
            }
        }
        
        public static string LicenseShowView_BindingStatus {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseShowView_BindingStatus", resourceCulture);
            }
        }
        
        public static string LicenseShowView_ExpirationDate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseShowView_ExpirationDate", resourceCulture);
            }
        }
        
        public static string LicenseShowView_LicenseBindingTabHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseShowView_LicenseBindingTabHeader", resourceCulture);
            }
        }
        
        public static string LicenseShowView_LicenseInfoTabHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseShowView_LicenseInfoTabHeader", resourceCulture);
            }
        }
        
        public static string LicenseShowView_LicenseStatus {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseShowView_LicenseStatus", resourceCulture);
            }
        }
        
        public static string LicenseShowView_Title {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseShowView_Title", resourceCulture);
            }
        }
        
        public static string LicensesNavigationItemDescription {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicensesNavigationItemDescription", resourceCulture);
            }
        }
        
        public static string LicensesNavigationItemName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicensesNavigationItemName", resourceCulture);
            }
        }
        
        public static string LicenseStatus_Disabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseStatus_Disabled", resourceCulture);
            }
        }
        
        public static string LicenseStatus_Enabled {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseStatus_Enabled", resourceCulture);
            }
        }
        
        public static string LicenseStatus_NotValid {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseStatus_NotValid", resourceCulture);
            }
        }
        
        public static string LicenseStatus_Removed {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseStatus_Removed", resourceCulture);
            }
        }
        
        public static string LicenseStatus_Unknown {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseStatus_Unknown", resourceCulture);
            }
        }
        
        public static string LicenseTable_ActivationDateColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_ActivationDateColumnHeader", resourceCulture);
            }
        }
        
        public static string LicenseTable_BindingStatusColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_BindingStatusColumnHeader", resourceCulture);
            }
        }
        
        public static string LicenseTable_EmployeesUsedColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_EmployeesUsedColumnHeader", resourceCulture);
            }
        }
        
        public static string LicenseTable_ExpirationDateColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_ExpirationDateColumnHeader", resourceCulture);
            }
        }
        
        public static string LicenseTable_Extensions {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_Extensions", resourceCulture);
            }
        }
        
        public static string LicenseTable_LicenseStatusColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_LicenseStatusColumnHeader", resourceCulture);
            }
        }
        
        public static string LicenseTable_NotUniversal {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_NotUniversal", resourceCulture);
            }
        }
        
        public static string LicenseTable_OwnerColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_OwnerColumnHeader", resourceCulture);
            }
        }
        
        public static string LicenseTable_Plugins {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_Plugins", resourceCulture);
            }
        }
        
        public static string LicenseTable_TerminalLicense {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_TerminalLicense", resourceCulture);
            }
        }
        
        public static string LicenseTable_TerminalMaxToUsedColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_TerminalMaxToUsedColumnHeader", resourceCulture);
            }
        }
        
        public static string LicenseTable_UnitsUsedColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_UnitsUsedColumnHeader", resourceCulture);
            }
        }
        
        public static string LicenseTable_Universal {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_Universal", resourceCulture);
            }
        }
        
        public static string LicenseTable_ViewLicense {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LicenseTable_ViewLicense", resourceCulture);
            }
        }
        
        public static string MainView_AddCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_AddCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_AddEmployeeCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_AddEmployeeCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_AddEmployeeGroupCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_AddEmployeeGroupCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_AddGroupCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_AddGroupCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_AssignTerminalsToCompanyCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_AssignTerminalsToCompanyCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_CloneCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_CloneCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_DeleteCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_DeleteCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_DownloadTerminalsProfilesCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_DownloadTerminalsProfilesCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_DriversRadPaneName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_DriversRadPaneName", resourceCulture);
            }
        }
        
        public static string MainView_EditCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_EditCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_EditManyCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_EditManyCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_ExportEmployeesToExcelCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_ExportEmployeesToExcelCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_ExportGeoZonesCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_ExportGeoZonesCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_ExportTerminalsToXls {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_ExportTerminalsToXls", resourceCulture);
            }
        }
        
        public static string MainView_ExportUsersCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_ExportUsersCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_GeogroupsRadPaneName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_GeogroupsRadPaneName", resourceCulture);
            }
        }
        
        public static string MainView_Header {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_Header", resourceCulture);
            }
        }
        
        public static string MainView_ImportGeoZonesCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_ImportGeoZonesCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_LicensesRadPaneName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_LicensesRadPaneName", resourceCulture);
            }
        }
        
        public static string MainView_MoveCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_MoveCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_OlapDeviceExportTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_OlapDeviceExportTooltip", resourceCulture);
            }
        }
        
        public static string MainView_RecalculateTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_RecalculateTooltip", resourceCulture);
            }
        }
        
        public static string MainView_RefreshButtonTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_RefreshButtonTooltip", resourceCulture);
            }
        }
        
        public static string MainView_RefreshCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_RefreshCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_ScopesRadPaneName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_ScopesRadPaneName", resourceCulture);
            }
        }
        
        public static string MainView_ShareCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_ShareCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_ShowUserActionsCommandTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_ShowUserActionsCommandTooltip", resourceCulture);
            }
        }
        
        public static string MainView_TerminalsRadPaneName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_TerminalsRadPaneName", resourceCulture);
            }
        }
        
        public static string MainView_UnitsRadPaneName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MainView_UnitsRadPaneName", resourceCulture);
            }
        }
    }
}
