namespace Scout.Plugins.Core.Client.Manager.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Кэширует ресурс Name (Локализованный).
        /// </summary>
        public static string RetranslatorsView_RetranslationNameHeader {
            get {
                return ResourceManager.GetString("RetranslatorsView_RetranslationNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Status description (Локализованный).
        /// </summary>
        public static string RetranslatorsView_RetranslationStatusDescriptionHeader {
            get {
                return ResourceManager.GetString("RetranslatorsView_RetranslationStatusDescriptionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Started timestamp (Локализованный).
        /// </summary>
        public static string RetranslatorsView_StartedTimestampHeader {
            get {
                return ResourceManager.GetString("RetranslatorsView_StartedTimestampHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс State (Локализованный).
        /// </summary>
        public static string RetranslatorsView_StateHeader {
            get {
                return ResourceManager.GetString("RetranslatorsView_StateHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Total terminals (Локализованный).
        /// </summary>
        public static string RetranslatorsView_TotalTerminalsHeader {
            get {
                return ResourceManager.GetString("RetranslatorsView_TotalTerminalsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Uptime (Локализованный).
        /// </summary>
        public static string RetranslatorsView_UpTimeHeader {
            get {
                return ResourceManager.GetString("RetranslatorsView_UpTimeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс (waiting for data...) (Локализованный).
        /// </summary>
        public static string RetranslatorsView_WaitingText {
            get {
                return ResourceManager.GetString("RetranslatorsView_WaitingText", resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_ChooseFileDialog {
            get {
                return ResourceManager.GetString("RetranslationCreateOrEditView_ChooseFileDialog", resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_CreateFileFilter {
            get {
                return ResourceManager.GetString("RetranslationCreateOrEditView_CreateFileFilter", resourceCulture);
            }
        }
        
        public static string ErrorCreatingRetranslationEmulator {
            get {
                return ResourceManager.GetString("ErrorCreatingRetranslationEmulator", resourceCulture);
            }
        }
        
        public static string CreateEditTaskWindow_DeviceCaption {
            get {
                return ResourceManager.GetString("CreateEditTaskWindow_DeviceCaption", resourceCulture);
            }
        }
        
        public static string idNumberIsNotNull {
            get {
                return ResourceManager.GetString("idNumberIsNotNull", resourceCulture);
            }
        }
        
        public static string stringEnd {
            get {
                return ResourceManager.GetString("stringEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Clear all (Локализованный).
        /// </summary>
        public static string ScopeAccessRightAssignmentView_ClearAllCommandHeader {
            get {
                return ResourceManager.GetString("ScopeAccessRightAssignmentView_ClearAllCommandHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Select all (Локализованный).
        /// </summary>
        public static string ScopeAccessRightAssignmentView_SelectAllCommandHeader {
            get {
                return ResourceManager.GetString("ScopeAccessRightAssignmentView_SelectAllCommandHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Все (Локализованный).
        /// </summary>
        public static string ScopesFilter_ShowAll {
            get {
                return ResourceManager.GetString("ScopesFilter_ShowAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Выбранные (Локализованный).
        /// </summary>
        public static string ScopesFilter_ShowSelected {
            get {
                return ResourceManager.GetString("ScopesFilter_ShowSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Объекты наблюдения (Локализованный).
        /// </summary>
        public static string ScopesFilter_Tooltip {
            get {
                return ResourceManager.GetString("ScopesFilter_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Отображать список организаций (Локализованный).
        /// </summary>
        public static string ScopesFilterMainWindow_HideCompaniesTooltip {
            get {
                return ResourceManager.GetString("ScopesFilterMainWindow_HideCompaniesTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Спрятать список организаций (Локализованный).
        /// </summary>
        public static string ScopesFilterMainWindow_ShowCompaniesTooltip {
            get {
                return ResourceManager.GetString("ScopesFilterMainWindow_ShowCompaniesTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Assigned company (Локализованный).
        /// </summary>
        public static string ScopesModule_AssignedCompanyColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_AssignedCompanyColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Auto firmware update (Локализованный).
        /// </summary>
        public static string ScopesModule_AutoUpdateFirmwareHeader {
            get {
                return ResourceManager.GetString("ScopesModule_AutoUpdateFirmwareHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Разрешить обновление прошивки (Локализованный).
        /// </summary>
        public static string ScopesModule_AutoUpdateFirmwareOff {
            get {
                return ResourceManager.GetString("ScopesModule_AutoUpdateFirmwareOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Запретить обновление прошивки (Локализованный).
        /// </summary>
        public static string ScopesModule_AutoUpdateFirmwareOn {
            get {
                return ResourceManager.GetString("ScopesModule_AutoUpdateFirmwareOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Brand (Локализованный).
        /// </summary>
        public static string ScopesModule_BrandColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_BrandColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Color (Локализованный).
        /// </summary>
        public static string ScopesModule_ColorColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_ColorColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Connection date/time (Локализованный).
        /// </summary>
        public static string ScopesModule_ConnectionDateTimeColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_ConnectionDateTimeColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Description (Локализованный).
        /// </summary>
        public static string ScopesModule_DescriptionColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_DescriptionColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Device revision (Локализованный).
        /// </summary>
        public static string ScopesModule_DeviceRevisionColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_DeviceRevisionColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Enable log (Локализованный).
        /// </summary>
        public static string ScopesModule_EnableLogColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_EnableLogColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Firmware version (Локализованный).
        /// </summary>
        public static string ScopesModule_FirmwareColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_FirmwareColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Garage # (Локализованный).
        /// </summary>
        public static string ScopesModule_GarageNumberColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_GarageNumberColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс License number (Локализованный).
        /// </summary>
        public static string ScopesModule_LicenseColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_LicenseColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Last message (Локализованный).
        /// </summary>
        public static string ScopesModule_MessageTimeColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_MessageTimeColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Model (Локализованный).
        /// </summary>
        public static string ScopesModule_ModelColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_ModelColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Name (Локализованный).
        /// </summary>
        public static string ScopesModule_NameColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_NameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Last navigation (Локализованный).
        /// </summary>
        public static string ScopesModule_NavigationTimeColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_NavigationTimeColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Owner (Локализованный).
        /// </summary>
        public static string ScopesModule_OwnerColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_OwnerColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Protocol (Локализованный).
        /// </summary>
        public static string ScopesModule_ProtocolNameColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_ProtocolNameColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Registration date (Локализованный).
        /// </summary>
        public static string ScopesModule_RegistrationColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_RegistrationColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Scout объекты наблюдения (Локализованный).
        /// </summary>
        public static string ScopesModule_ScopesNavigationItemDescription {
            get {
                return ResourceManager.GetString("ScopesModule_ScopesNavigationItemDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Объекты наблюдения (Локализованный).
        /// </summary>
        public static string ScopesModule_ScopesNavigationItemName {
            get {
                return ResourceManager.GetString("ScopesModule_ScopesNavigationItemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Serial number (Локализованный).
        /// </summary>
        public static string ScopesModule_SerialColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_SerialColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс SIM number (Локализованный).
        /// </summary>
        public static string ScopesModule_SimNumberColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_SimNumberColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс State # (Локализованный).
        /// </summary>
        public static string ScopesModule_StateNumberColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_StateNumberColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Status (Локализованный).
        /// </summary>
        public static string ScopesModule_StatusColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_StatusColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Unit (Локализованный).
        /// </summary>
        public static string ScopesModule_UnitTypeColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_UnitTypeColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс VIN number (Локализованный).
        /// </summary>
        public static string ScopesModule_VinNumberColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_VinNumberColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Visible (Локализованный).
        /// </summary>
        public static string ScopesModule_VisibleColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_VisibleColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Year (Локализованный).
        /// </summary>
        public static string ScopesModule_YearColumnHeader {
            get {
                return ResourceManager.GetString("ScopesModule_YearColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Объекты (Локализованный).
        /// </summary>
        public static string ScopesPageViewModel_PageTitle {
            get {
                return ResourceManager.GetString("ScopesPageViewModel_PageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создать (Локализованный).
        /// </summary>
        public static string ScopesView_AddCommandTooltip {
            get {
                return ResourceManager.GetString("ScopesView_AddCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создать организацию (Локализованный).
        /// </summary>
        public static string ScopesView_AddCompanyTooltip {
            get {
                return ResourceManager.GetString("ScopesView_AddCompanyTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создать отдел (Локализованный).
        /// </summary>
        public static string ScopesView_AddDepartmentTooltip {
            get {
                return ResourceManager.GetString("ScopesView_AddDepartmentTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создать словарь (Локализованный).
        /// </summary>
        public static string ScopesView_AddDictionaryTooltip {
            get {
                return ResourceManager.GetString("ScopesView_AddDictionaryTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создать должность (Локализованный).
        /// </summary>
        public static string ScopesView_AddPositionTooltip {
            get {
                return ResourceManager.GetString("ScopesView_AddPositionTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Биллинг (Локализованный).
        /// </summary>
        public static string ScopesView_BillingCommandTooltip {
            get {
                return ResourceManager.GetString("ScopesView_BillingCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Общий биллинг по {0} (Локализованный).
        /// </summary>
        public static string ScopesView_BillingCommandTooltipForCompany {
            get {
                return ResourceManager.GetString("ScopesView_BillingCommandTooltipForCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Wait... (Локализованный).
        /// </summary>
        public static string ScopesView_BusyIndicatorLoading {
            get {
                return ResourceManager.GetString("ScopesView_BusyIndicatorLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Saving... (Локализованный).
        /// </summary>
        public static string ScopesView_BusyIndicatorSaving {
            get {
                return ResourceManager.GetString("ScopesView_BusyIndicatorSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Описание (Локализованный).
        /// </summary>
        public static string ScopesView_ColumnDescriptionHeader {
            get {
                return ResourceManager.GetString("ScopesView_ColumnDescriptionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Название (Локализованный).
        /// </summary>
        public static string ScopesView_ColumnNameHeader {
            get {
                return ResourceManager.GetString("ScopesView_ColumnNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Удалить (Локализованный).
        /// </summary>
        public static string ScopesView_DeleteCommandTooltip {
            get {
                return ResourceManager.GetString("ScopesView_DeleteCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Редактировать (Локализованный).
        /// </summary>
        public static string ScopesView_EditCommandTooltip {
            get {
                return ResourceManager.GetString("ScopesView_EditCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Все объекты (Локализованный).
        /// </summary>
        public static string ScopesView_Header {
            get {
                return ResourceManager.GetString("ScopesView_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Обновить (Локализованный).
        /// </summary>
        public static string ScopesView_RefreshCommandTooltip {
            get {
                return ResourceManager.GetString("ScopesView_RefreshCommandTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создание организации (Локализованный).
        /// </summary>
        public static string ScopesViewModel_AddCompanyTitle {
            get {
                return ResourceManager.GetString("ScopesViewModel_AddCompanyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создание отдела (Локализованный).
        /// </summary>
        public static string ScopesViewModel_AddDepartmentTitle {
            get {
                return ResourceManager.GetString("ScopesViewModel_AddDepartmentTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создание словаря (Локализованный).
        /// </summary>
        public static string ScopesViewModel_AddDictionaryTitle {
            get {
                return ResourceManager.GetString("ScopesViewModel_AddDictionaryTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создание должности (Локализованный).
        /// </summary>
        public static string ScopesViewModel_AddPositionTitle {
            get {
                return ResourceManager.GetString("ScopesViewModel_AddPositionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Создание объекта наблюдения (Локализованный).
        /// </summary>
        public static string ScopesViewModel_AddScopeTitle {
            get {
                return ResourceManager.GetString("ScopesViewModel_AddScopeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Редактирование должности (Локализованный).
        /// </summary>
        public static string ScopesViewModel_EditPositionTitle {
            get {
                return ResourceManager.GetString("ScopesViewModel_EditPositionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Редактирование объекта наблюдения (Локализованный).
        /// </summary>
        public static string ScopesViewModel_EditScopeTitle {
            get {
                return ResourceManager.GetString("ScopesViewModel_EditScopeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Disabled (Локализованный).
        /// </summary>
        public static string ScopeTerminalsView_LogDisabled {
            get {
                return ResourceManager.GetString("ScopeTerminalsView_LogDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Enabled (Локализованный).
        /// </summary>
        public static string ScopeTerminalsView_LogEnabled {
            get {
                return ResourceManager.GetString("ScopeTerminalsView_LogEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Delay (Локализованный).
        /// </summary>
        public static string ScopeTerminalsView_StatusDelay {
            get {
                return ResourceManager.GetString("ScopeTerminalsView_StatusDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Offline (Локализованный).
        /// </summary>
        public static string ScopeTerminalsView_StatusOffline {
            get {
                return ResourceManager.GetString("ScopeTerminalsView_StatusOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Online (Локализованный).
        /// </summary>
        public static string ScopeTerminalsView_StatusOnline {
            get {
                return ResourceManager.GetString("ScopeTerminalsView_StatusOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Unknown (Локализованный).
        /// </summary>
        public static string ScopeTerminalsView_StatusUnknown {
            get {
                return ResourceManager.GetString("ScopeTerminalsView_StatusUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс An error occured while exporting OLAP Device - check server log files for details (Локализованный).
        /// </summary>
        public static string ScopeTerminalsViewModel_OlapDeviceExportError {
            get {
                return ResourceManager.GetString("ScopeTerminalsViewModel_OlapDeviceExportError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Units (Локализованный).
        /// </summary>
        public static string Scout3TranslationProtocolConfigurationEditor_DisplayTextUnits {
            get {
                return ResourceManager.GetString("Scout3TranslationProtocolConfigurationEditor_DisplayTextUnits", resourceCulture);
            }
        }
        
        public static string Scout3TranslationProtocolConfigurationEditor_DisplayText {
            get {
                return ResourceManager.GetString("Scout3TranslationProtocolConfigurationEditor_DisplayText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Accept registration from unregistered terminals (Локализованный).
        /// </summary>
        public static string AdmProtocolConfigurationEditor_AcceptUnregisteredTerminals {
            get {
                return ResourceManager.GetString("AdmProtocolConfigurationEditor_AcceptUnregisteredTerminals", resourceCulture);
            }
        }
        
        public static string ArusNaviProtocolConfigurationEditor_AcceptUnregisteredTerminals {
            get {
                return ResourceManager.GetString("ArusNaviProtocolConfigurationEditor_AcceptUnregisteredTerminals", resourceCulture);
            }
        }
        
        public static string ScoutDataProtocolConfiguration_AcceptUnregisteredTerminals {
            get {
                return ResourceManager.GetString("ScoutDataProtocolConfiguration_AcceptUnregisteredTerminals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Filter packs with unknown signature (Локализованный).
        /// </summary>
        public static string ScoutDataProtocolConfiguration_FilterUnknownDataPacks {
            get {
                return ResourceManager.GetString("ScoutDataProtocolConfiguration_FilterUnknownDataPacks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Кэширует ресурс Use auto-generated tracking object name (Локализованный).
        /// </summary>
        public static string ScoutDataProtocolConfiguration_UseTerminalAutoCreationLabel {
            get {
                return ResourceManager.GetString("ScoutDataProtocolConfiguration_UseTerminalAutoCreationLabel", resourceCulture);
            }
        }
    }
}
