namespace Scout.Plugins.Core.Client.Manager.Properties {
    public partial class Resources {
        
        public static string MainView_UsersRadPaneName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70282), resourceCulture);
            }
        }
        
        public static string MemberDescription {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70336), resourceCulture);
            }
        }
        
        public static string MemberName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70374), resourceCulture);
            }
        }
        
        public static string MovePageViewModel_PageTitle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70398), resourceCulture);
            }
        }
        
        public static string MultiUsersEditPropertiesPageViewModel_PageTitle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70456), resourceCulture);
            }
        }
        
        public static string MultiUsersEditSelectionPageViewModel_PageTitle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70554), resourceCulture);
            }
        }
        
        public static string MultiUsersEditWelcomePageViewModel_PageTitle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70650), resourceCulture);
            }
        }
        
        public static string OptionMode_Disable {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70742), resourceCulture);
            }
        }
        
        public static string OptionMode_Enable {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70782), resourceCulture);
            }
        }
        
        public static string OptionMode_NotChange {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70820), resourceCulture);
            }
        }
        
        public static string OwnerDescription {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70864), resourceCulture);
            }
        }
        
        public static string OwnerName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70900), resourceCulture);
            }
        }
        
        public static string P2GatewaysControllerView_DisableAutoUpdateFirmware {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(70922), resourceCulture);
            }
        }
        
        public static string P2GatewaysControllerView_EnableAutoUpdateFirmware {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71026), resourceCulture);
            }
        }
        
        public static string P2GatewaysControllerViewModel_RefreshError {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71128), resourceCulture);
            }
        }
        
        public static string P2GatewayViewModel_Off {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71216), resourceCulture);
            }
        }
        
        public static string P2GatewayViewModel_On {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71264), resourceCulture);
            }
        }
        
        public static string RadPaneTabLoadingLicensing {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71310), resourceCulture);
            }
        }
        
        public static string ReaderDescription {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71366), resourceCulture);
            }
        }
        
        public static string ReaderName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71404), resourceCulture);
            }
        }
        
        public static string Recalculation_FinishPageViewModel_SuccessComment {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71428), resourceCulture);
            }
        }
        
        public static string Recalculation_FinishPageViewModel_SuccessHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71528), resourceCulture);
            }
        }
        
        public static string Recalculation_SettingsPageViewModel_DateMax {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71626), resourceCulture);
            }
        }
        
        public static string Recalculation_SettingsPageViewModel_StartDateToolTip {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71716), resourceCulture);
            }
        }
        
        public static string ReportsTabProvider_ReportsTemplate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71824), resourceCulture);
            }
        }
        
        public static string ReportTemplateRequest_Empty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71896), resourceCulture);
            }
        }
        
        public static string ReportTemplateRequest_MaxLimitCarDaysText {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(71954), resourceCulture);
            }
        }
        
        public static string ReportTemplateRequest_MovementsAndParkings {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72040), resourceCulture);
            }
        }
        
        public static string ReportTemplateRequestView_BeginLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72128), resourceCulture);
            }
        }
        
        public static string ReportTemplateRequestView_EndLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72204), resourceCulture);
            }
        }
        
        public static string ReportTemplateRequestView_ReportTemplate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72276), resourceCulture);
            }
        }
        
        public static string ReportTemplateRequestView_ScopeLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72360), resourceCulture);
            }
        }
        
        public static string ReportTemplatesTabView_WarningText_AvailableOnlySCOUT365 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72436), resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_AddReportTemplateTitle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72552), resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_DeleteReportTemplate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72650), resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_DeleteReportTemplateTitle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72744), resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_EditReportTemplateTitle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72848), resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_MoveCommandToolTip {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(72948), resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_Parameters {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73038), resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_RequestReportTemplateDataSourceBusyIndicator {
            get {
                return ResourceManager.GetString("ReportTemplatesViewModel_RequestReportTemplateDataSourceBusyIndicator", resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_ErrorDataSource {
            get {
                return ResourceManager.GetString("ReportTemplatesViewModel_ErrorDataSource", resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_TooManyObjectsRequested {
            get {
                return ResourceManager.GetString("ReportTemplatesViewModel_TooManyObjectsRequested", resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_NoUnitsSelectedMessage {
            get {
                return ResourceManager.GetString("ReportTemplatesViewModel_NoUnitsSelectedMessage", resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_GetUnitScopesPreviewsFailure {
            get {
                return ResourceManager.GetString("ReportTemplatesViewModel_GetUnitScopesPreviewsFailure", resourceCulture);
            }
        }
        
        public static string ReportTemplatesViewModel_SaveChangesError {
            get {
                return ResourceManager.GetString("ReportTemplatesViewModel_SaveChangesError", resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_BasicSettingsTabHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73112), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_ChannelConfigurationTabHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73220), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_ChannelLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73342), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_CommentsTabHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73430), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_NameLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73528), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_ProtocolConfigurationTabHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73610), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_ProtocolLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73734), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_RepeatingRetranslationIds {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73824), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_RetranslationTerminalId {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(73938), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_TerminalsGroupBoxHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74048), resourceCulture);
            }
        }
        
        public static string RetranslationCreateOrEditView_Title {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74158), resourceCulture);
            }
        }
        
        public static string RetranslationsCreateView_TaskFileToolTip {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74232), resourceCulture);
            }
        }
        
        public static string RetranslationsModule_Retranslations {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74316), resourceCulture);
            }
        }
        
        public static string RetranslationsModule_RetranslationsDescription {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74390), resourceCulture);
            }
        }
        
        public static string RetranslationsModuleView_RetranslationsHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74486), resourceCulture);
            }
        }
        
        public static string RetranslationsModuleView_RetranslatorsHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74580), resourceCulture);
            }
        }
        
        public static string RetranslationsView_AddCommandHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74672), resourceCulture);
            }
        }
        
        public static string RetranslationsView_AssignedTerminalsCountHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74746), resourceCulture);
            }
        }
        
        public static string RetranslationsView_ChannelTextColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74844), resourceCulture);
            }
        }
        
        public static string RetranslationsView_ChannelTitleColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(74932), resourceCulture);
            }
        }
        
        public static string RetranslationsView_DeleteCommandHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75022), resourceCulture);
            }
        }
        
        public static string RetranslationsView_EditCommandHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75102), resourceCulture);
            }
        }
        
        public static string RetranslationsView_NameColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75178), resourceCulture);
            }
        }
        
        public static string RetranslationsView_ProtocolTextColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75252), resourceCulture);
            }
        }
        
        public static string RetranslationsView_ProtocolTitleColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75342), resourceCulture);
            }
        }
        
        public static string RetranslationsView_RefreshCommandHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75434), resourceCulture);
            }
        }
        
        public static string RetranslationsView_StartCommandHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75516), resourceCulture);
            }
        }
        
        public static string RetranslationsView_StateColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75594), resourceCulture);
            }
        }
        
        public static string RetranslationsView_StopCommandHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75670), resourceCulture);
            }
        }
        
        public static string RetranslationsView_WaitingText {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75746), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_ActiveTerminalsHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75810), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_EnqueuedMessagesCountHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75892), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_IdHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(75986), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_LastUpdateHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(76042), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_MemoryUsedHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(76114), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_NameHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(76186), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_ProtocolTypeHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(76246), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_RefreshCommandTooltip {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(76322), resourceCulture);
            }
        }
        
        public static string RetranslatorsView_RetranslatedMessagesCountHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(76404), resourceCulture);
            }
        }
    }
}
