namespace Scout.Explorer.Modules.Units.Properties {
    public partial class Resources {
        
        public static string StatisticsError_Canceled {
            get {
                return ResourceManager.GetString("StatisticsError_Canceled", resourceCulture);
            }
        }
        
        public static string StatisticsError_CustomError {
            get {
                return ResourceManager.GetString("StatisticsError_CustomError", resourceCulture);
            }
        }
        
        public static string StatisticsError_DataOverflow {
            get {
                return ResourceManager.GetString("StatisticsError_DataOverflow", resourceCulture);
            }
        }
        
        public static string StatisticsError_NoData {
            get {
                return ResourceManager.GetString("StatisticsError_NoData", resourceCulture);
            }
        }
        
        public static string StatisticsError_NoDataAccess {
            get {
                return ResourceManager.GetString("StatisticsError_NoDataAccess", resourceCulture);
            }
        }
        
        public static string StatisticsError_NotAccessed {
            get {
                return ResourceManager.GetString("StatisticsError_NotAccessed", resourceCulture);
            }
        }
        
        public static string StatisticsError_NotFound {
            get {
                return ResourceManager.GetString("StatisticsError_NotFound", resourceCulture);
            }
        }
        
        public static string StatisticsError_NotLicensed {
            get {
                return ResourceManager.GetString("StatisticsError_NotLicensed", resourceCulture);
            }
        }
        
        public static string StatisticsError_ProcessingError {
            get {
                return ResourceManager.GetString("StatisticsError_ProcessingError", resourceCulture);
            }
        }
        
        public static string StatisticsError_QueueingError {
            get {
                return ResourceManager.GetString("StatisticsError_QueueingError", resourceCulture);
            }
        }
        
        public static string StatisticsError_Timeout {
            get {
                return ResourceManager.GetString("StatisticsError_Timeout", resourceCulture);
            }
        }
        
        public static string StatisticsError_TransportError {
            get {
                return ResourceManager.GetString("StatisticsError_TransportError", resourceCulture);
            }
        }
        
        public static string StatisticsError_Unknown {
            get {
                return ResourceManager.GetString("StatisticsError_Unknown", resourceCulture);
            }
        }
        
        public static string Terminal_Title {
            get {
                return ResourceManager.GetString("Terminal_Title", resourceCulture);
            }
        }
        
        public static string TerminalInformation_FirmwareVersion {
            get {
                return ResourceManager.GetString("TerminalInformation_FirmwareVersion", resourceCulture);
            }
        }
        
        public static string TerminalInformation_TerminalNumber {
            get {
                return ResourceManager.GetString("TerminalInformation_TerminalNumber", resourceCulture);
            }
        }
        
        public static string TerminalInformation_TerminalType {
            get {
                return ResourceManager.GetString("TerminalInformation_TerminalType", resourceCulture);
            }
        }
        
        public static string UnitGroup_NameColumnHeader {
            get {
                return ResourceManager.GetString("UnitGroup_NameColumnHeader", resourceCulture);
            }
        }
        
        public static string UnitGroup_StateNumberColumnHeader {
            get {
                return ResourceManager.GetString("UnitGroup_StateNumberColumnHeader", resourceCulture);
            }
        }
        
        public static string UnitGroupEditor_AllUnitsLabel {
            get {
                return ResourceManager.GetString("UnitGroupEditor_AllUnitsLabel", resourceCulture);
            }
        }
        
        public static string UnitGroupEditor_CantSave {
            get {
                return ResourceManager.GetString("UnitGroupEditor_CantSave", resourceCulture);
            }
        }
        
        public static string UnitGroupEditor_GroupNameLabel {
            get {
                return ResourceManager.GetString("UnitGroupEditor_GroupNameLabel", resourceCulture);
            }
        }
        
        public static string UnitGroupEditor_GroupUnitsLabel {
            get {
                return ResourceManager.GetString("UnitGroupEditor_GroupUnitsLabel", resourceCulture);
            }
        }
        
        public static string UnitGroupEditor_Title {
            get {
                return ResourceManager.GetString("UnitGroupEditor_Title", resourceCulture);
            }
        }
        
        public static string UnitGroupEditor_UnitNameColumnHeader {
            get {
                return ResourceManager.GetString("UnitGroupEditor_UnitNameColumnHeader", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_ErrorExport {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_ErrorExport", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_ExportComplete {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_ExportComplete", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_ExportSensorsSettings {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_ExportSensorsSettings", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_ExportFilterOptions {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_ExportFilterOptions", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_ExportFilterOptionsForbiden {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_ExportFilterOptionsForbiden", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_ExportSensorsSettingsForbiden {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_ExportSensorsSettingsForbiden", resourceCulture);
            }
        }
        
        public static string UnitGroupView_ColumnHeader {
            get {
                return ResourceManager.GetString("UnitGroupView_ColumnHeader", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_AddIconSetCommand {
            get {
                return ResourceManager.GetString("UnitIconSetManager_AddIconSetCommand", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_IconIsTooBigError {
            get {
                return ResourceManager.GetString("UnitIconSetManager_IconIsTooBigError", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_IconSetIconsLabel {
            get {
                return ResourceManager.GetString("UnitIconSetManager_IconSetIconsLabel", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_IconSetNameLabel {
            get {
                return ResourceManager.GetString("UnitIconSetManager_IconSetNameLabel", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_IconSetsLabel {
            get {
                return ResourceManager.GetString("UnitIconSetManager_IconSetsLabel", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_IconsLabel {
            get {
                return ResourceManager.GetString("UnitIconSetManager_IconsLabel", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_LoadIconCommand {
            get {
                return ResourceManager.GetString("UnitIconSetManager_LoadIconCommand", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_MovingIconLabel {
            get {
                return ResourceManager.GetString("UnitIconSetManager_MovingIconLabel", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_MovingSelectedIconLabel {
            get {
                return ResourceManager.GetString("UnitIconSetManager_MovingSelectedIconLabel", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_RemoveIconCommand {
            get {
                return ResourceManager.GetString("UnitIconSetManager_RemoveIconCommand", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_RemoveIconSetCommand {
            get {
                return ResourceManager.GetString("UnitIconSetManager_RemoveIconSetCommand", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_RenameIconSetCommand {
            get {
                return ResourceManager.GetString("UnitIconSetManager_RenameIconSetCommand", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_SameIconSetExistsError {
            get {
                return ResourceManager.GetString("UnitIconSetManager_SameIconSetExistsError", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_StoppedIconLabel {
            get {
                return ResourceManager.GetString("UnitIconSetManager_StoppedIconLabel", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_StoppedSelectedIconLabel {
            get {
                return ResourceManager.GetString("UnitIconSetManager_StoppedSelectedIconLabel", resourceCulture);
            }
        }
        
        public static string UnitIconSetManager_Title {
            get {
                return ResourceManager.GetString("UnitIconSetManager_Title", resourceCulture);
            }
        }
        
        public static string UnitInformation_ApplyForUnitsGroup {
            get {
                return ResourceManager.GetString("UnitInformation_ApplyForUnitsGroup", resourceCulture);
            }
        }
        
        public static string UnitInformation_BrandLabel {
            get {
                return ResourceManager.GetString("UnitInformation_BrandLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_ColorLabel {
            get {
                return ResourceManager.GetString("UnitInformation_ColorLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_DescriptionLabel {
            get {
                return ResourceManager.GetString("UnitInformation_DescriptionLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_FileIsNotXml {
            get {
                return ResourceManager.GetString("UnitInformation_FileIsNotXml", resourceCulture);
            }
        }
        
        public static string UnitInformation_FileNowOpenAnotherProgram {
            get {
                return ResourceManager.GetString("UnitInformation_FileNowOpenAnotherProgram", resourceCulture);
            }
        }
        
        public static string UnitInformation_GarageNumberLabel {
            get {
                return ResourceManager.GetString("UnitInformation_GarageNumberLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_LoadProfileAnotherProtocolError {
            get {
                return ResourceManager.GetString("UnitInformation_LoadProfileAnotherProtocolError", resourceCulture);
            }
        }
        
        public static string UnitInformation_LoadProfileCommand {
            get {
                return ResourceManager.GetString("UnitInformation_LoadProfileCommand", resourceCulture);
            }
        }
        
        public static string UnitInformation_LoadProfileInvalidError {
            get {
                return ResourceManager.GetString("UnitInformation_LoadProfileInvalidError", resourceCulture);
            }
        }
        
        public static string UnitInformation_ModelLabel {
            get {
                return ResourceManager.GetString("UnitInformation_ModelLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_NameLabel {
            get {
                return ResourceManager.GetString("UnitInformation_NameLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_OwnerLabel {
            get {
                return ResourceManager.GetString("UnitInformation_OwnerLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_Power {
            get {
                return ResourceManager.GetString("UnitInformation_Power", resourceCulture);
            }
        }
        
        public static string UnitInformation_ProtocolLabel {
            get {
                return ResourceManager.GetString("UnitInformation_ProtocolLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_RegistrationLabel {
            get {
                return ResourceManager.GetString("UnitInformation_RegistrationLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_SaveProfileCommand {
            get {
                return ResourceManager.GetString("UnitInformation_SaveProfileCommand", resourceCulture);
            }
        }
        
        public static string UnitInformation_SelectTemplate {
            get {
                return ResourceManager.GetString("UnitInformation_SelectTemplate", resourceCulture);
            }
        }
        
        public static string UnitInformation_StateNumberLabel {
            get {
                return ResourceManager.GetString("UnitInformation_StateNumberLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_TerminalNumber {
            get {
                return ResourceManager.GetString("UnitInformation_TerminalNumber", resourceCulture);
            }
        }
        
        public static string UnitInformation_TerminalsHistory {
            get {
                return ResourceManager.GetString("UnitInformation_TerminalsHistory", resourceCulture);
            }
        }
        
        public static string UnitInformation_TimeZoneLabel {
            get {
                return ResourceManager.GetString("UnitInformation_TimeZoneLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_UnitIconSetEditorButton {
            get {
                return ResourceManager.GetString("UnitInformation_UnitIconSetEditorButton", resourceCulture);
            }
        }
        
        public static string UnitInformation_UnitTypeLabel {
            get {
                return ResourceManager.GetString("UnitInformation_UnitTypeLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_UnknownError {
            get {
                return ResourceManager.GetString("UnitInformation_UnknownError", resourceCulture);
            }
        }
        
        public static string UnitInformation_VinNumberLabel {
            get {
                return ResourceManager.GetString("UnitInformation_VinNumberLabel", resourceCulture);
            }
        }
        
        public static string UnitInformation_YearLabel {
            get {
                return ResourceManager.GetString("UnitInformation_YearLabel", resourceCulture);
            }
        }
        
        public static string UnitInformationViewModel_Profiles_not_updated {
            get {
                return ResourceManager.GetString("UnitInformationViewModel_Profiles_not_updated", resourceCulture);
            }
        }
        
        public static string UnitInformationViewModel_Profiles_updated {
            get {
                return ResourceManager.GetString("UnitInformationViewModel_Profiles_updated", resourceCulture);
            }
        }
        
        public static string UnitProfileApplyTargetsViewModel_AreYouSureForOneQuestionText {
            get {
                return ResourceManager.GetString("UnitProfileApplyTargetsViewModel_AreYouSureForOneQuestionText", resourceCulture);
            }
        }
        
        public static string UnitProfileApplyTargetsViewModel_AreYouSureForSeveralQuestionText {
            get {
                return ResourceManager.GetString("UnitProfileApplyTargetsViewModel_AreYouSureForSeveralQuestionText", resourceCulture);
            }
        }
        
        public static string UnitProfileApplyTargetsViewModel_Header {
            get {
                return ResourceManager.GetString("UnitProfileApplyTargetsViewModel_Header", resourceCulture);
            }
        }
        
        public static string UnitProfileApplyTargetsViewModel_TargetsCountText {
            get {
                return ResourceManager.GetString("UnitProfileApplyTargetsViewModel_TargetsCountText", resourceCulture);
            }
        }
        
        public static string UnitsDictionary_GroupNameAlreadyExist {
            get {
                return ResourceManager.GetString("UnitsDictionary_GroupNameAlreadyExist", resourceCulture);
            }
        }
        
        public static string UnitsDictionary_NewGroupLabel {
            get {
                return ResourceManager.GetString("UnitsDictionary_NewGroupLabel", resourceCulture);
            }
        }
        
        public static string UnitsDictionary_SearchLabel {
            get {
                return ResourceManager.GetString("UnitsDictionary_SearchLabel", resourceCulture);
            }
        }
        
        public static string UnitsDictionary_Title {
            get {
                return ResourceManager.GetString("UnitsDictionary_Title", resourceCulture);
            }
        }
    }
}
