namespace Scout.Plugins.Core.Client.Manager.Properties {
    using System.Runtime.CompilerServices;
    
    
    public partial class Resources {

        public static string GatewayPort_StateOk {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58556), resourceCulture);
            }
        }

        public static string GatewayPort_StateUnknown {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58598), resourceCulture);
            }
        }

        public static string GatewayPort_StateWarning {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58650), resourceCulture);
            }
        }

        public static string GatewayPort_StopCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58702), resourceCulture);
            }
        }

        public static string GatewayPort_StoppingStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58752), resourceCulture);
            }
        }

        public static string GatewayPortEditView_BasicParametersTabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58808), resourceCulture);
            }
        }

        public static string GatewayPortEditView_DataProviderConfigurationTabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58900), resourceCulture);
            }
        }

        public static string GatewayPortEditView_DataProviderLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59012), resourceCulture);
            }
        }

        public static string GatewayPortEditView_GatewayPortLongTimeout {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59090), resourceCulture);
            }
        }

        public static string GatewayPortEditView_GatewayPortNumber {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59178), resourceCulture);
            }
        }

        public static string GatewayPortEditView_GatewayPortTimeout {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59256), resourceCulture);
            }
        }

        public static string GatewayPortEditView_GatewayStatus_Added {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59336), resourceCulture);
            }
        }

        public static string GatewayPortEditView_GatewayStatus_Deleted {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59418), resourceCulture);
            }
        }

        public static string GatewayPortEditView_GatewayStatus_Real {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59504), resourceCulture);
            }
        }

        public static string GatewayPortEditView_ProtocolConfigurationTabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59584), resourceCulture);
            }
        }

        public static string GatewayPortEditView_ProtocolLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59688), resourceCulture);
            }
        }

        public static string GatewayPortsView_PortNotReady {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59758), resourceCulture);
            }
        }

        public static string GatewayPortsView_TabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59820), resourceCulture);
            }
        }
        public static string GatewayPortsView_PortNumberAlreadyInUseFormat {
            get {
                return ResourceManager.GetString("GatewayPortsView_PortNumberAlreadyInUseFormat", resourceCulture);
            }
        }
        

        public static string GatewaysTabView_GatewayColumnHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59876), resourceCulture);
            }
        }

        public static string GatewaysTabView_Port_name_Header {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(59950), resourceCulture);
            }
        }

        public static string GatewayTranslation_AddCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60018), resourceCulture);
            }
        }

        public static string GatewayTranslation_AddedStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60080), resourceCulture);
            }
        }

        public static string GatewayTranslation_EditCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60144), resourceCulture);
            }
        }

        public static string GatewayTranslation_EditedStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60208), resourceCulture);
            }
        }

        public static string GatewayTranslation_RemoveCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60274), resourceCulture);
            }
        }

        public static string GatewayTranslation_RemovedStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60342), resourceCulture);
            }
        }

        public static string GatewayTranslation_Scout3Configuration_HostLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60410), resourceCulture);
            }
        }

        public static string GatewayTranslation_Scout3Configuration_PortLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60510), resourceCulture);
            }
        }

        public static string GatewayTranslation_StartCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60610), resourceCulture);
            }
        }

        public static string GatewayTranslation_StartingStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60676), resourceCulture);
            }
        }

        public static string GatewayTranslation_StateError {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60746), resourceCulture);
            }
        }

        public static string GatewayTranslation_StateOk {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60808), resourceCulture);
            }
        }

        public static string GatewayTranslation_StateUnknown {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60864), resourceCulture);
            }
        }

        public static string GatewayTranslation_StateWarning {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60930), resourceCulture);
            }
        }

        public static string GatewayTranslation_StopCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(60996), resourceCulture);
            }
        }

        public static string GatewayTranslation_StoppingStatus {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61060), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_BasicSettingsTabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61130), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_BufferSizeLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61232), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_CommentTabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61320), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_ConfigurationLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61410), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_IsExternalServers {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61504), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_NameLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61596), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_PeriodLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61672), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_PortLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61752), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_ProtocolLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61828), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_SelectAllTerminalsCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(61912), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_StreamConfigurationTabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62020), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_TerminalsLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62134), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_Title {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62220), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_TranslationLabel {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62288), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_TranslatorConfigurationTabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62378), resourceCulture);
            }
        }

        public static string GatewayTranslationEditView_UnselectAllTerminalsCommand {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62500), resourceCulture);
            }
        }

        public static string GatewayTranslationsView_TabHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62612), resourceCulture);
            }
        }

        public static string GelixLiteProtocolConfigurationView_NotUsePointsSpeedAlgorithmDisplayText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62682), resourceCulture);
            }
        }

        public static string GelixLiteProtocolConfigurationView_UsePointsSpeedAlgorithmDisplayText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62830), resourceCulture);
            }
        }

        public static string GelixLiteProtocolConfigurationView_UsePointsSpeedAlgorithmText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(62972), resourceCulture);
            }
        }

        public static string GeofenceTab_DeleteGeofenceGroupQuestion {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63100), resourceCulture);
            }
        }

        public static string GeofenceTab_DeleteGeofenceGroupQuestion_GeofenceCountComment {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63182), resourceCulture);
            }
        }

        public static string GeofenceTab_DeleteGeofenceQuestion {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63306), resourceCulture);
            }
        }

        public static string GeofenceTabView_NameColumnHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63378), resourceCulture);
            }
        }

        public static string GeofenceTabViewModel_SearchPlaceholderText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63446), resourceCulture);
            }
        }

        public static string GeogroupsView_DescriptionColumnHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63534), resourceCulture);
            }
        }

        public static string GeogroupsView_GeozoneCountColumnHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63612), resourceCulture);
            }
        }

        public static string GeogroupsView_NameColumnHeader {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63692), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_ExportIsCompleteMessage {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63756), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_ExportIsNotCompleteMessage {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63844), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_FinishedWithErrorsText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(63938), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_ImportIsCompleteMessage {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64024), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_NothingToImportWarningText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64112), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_SomeZonesAreNotImportedWarningText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64206), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_TimeoutExceededWarningText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64316), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_WrongFileExtensionWarningText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64410), resourceCulture);
            }
        }

        public static string GeoGroupsViewModel_WrongFileSizeWarningText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64510), resourceCulture);
            }
        }

        public static string GeogroupViewModel_AddGeogroupTitle {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64600), resourceCulture);
            }
        }

        public static string GeogroupViewModel_EditGeogroupTitle {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64672), resourceCulture);
            }
        }

        public static string GeogroupViewModel_EditGeoZoneTitle {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64746), resourceCulture);
            }
        }

        public static string GridColumnsEditor_AddressColumnName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(64818), resourceCulture);
            }
        }
    }
}
