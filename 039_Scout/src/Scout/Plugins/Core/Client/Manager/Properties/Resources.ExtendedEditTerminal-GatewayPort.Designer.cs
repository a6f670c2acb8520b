namespace Scout.Plugins.Core.Client.Manager.Properties {
    public partial class Resources {
        
        public static string ExtendedEditTerminal_EnableExtendedMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52064), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminal_TerminalPropertiesHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52146), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminal_UnitPropertiesHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52240), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalTabViewModel_SelectAllNotificationText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52326), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalView_GatewaysHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52446), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalView_LicensesHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52528), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalView_UnitHistoryHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52610), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_CantGetLicense {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52698), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_CantUpdateLicense {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52790), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_CantUpdateTerminalLicenses {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(52888), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_CantUpdateUnitLicenses {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53004), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_License_response_null {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53112), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_LicenseNotFound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53218), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_LicenseUpdatingError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53312), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_Ports_AssignError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53416), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_Ports_CantAssignToPorts {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53514), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_Ports_PortNotFound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53624), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_Ports_ResponseEmpty {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53724), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_Ports_UpdateResponseIsEmpty {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53826), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_TerminalLicensesUpdateError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(53944), resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_UnitLicensesUpdateError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54062), resourceCulture);
            }
        }
        
        public static string ExtendedEditUnitTabViewModel_SelectAllNotificationText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54172), resourceCulture);
            }
        }
        
        public static string ExtensionBindingEditor_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54284), resourceCulture);
            }
        }
        
        public static string ExtensionBindingPageView_EmployeesTabHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54344), resourceCulture);
            }
        }
        
        public static string ExtensionBindingPageView_UnitsTabHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54434), resourceCulture);
            }
        }
        
        public static string ExtensionLicenseShowView_MaximumEmployeesCountLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54516), resourceCulture);
            }
        }
        
        public static string ExtensionLicenseShowView_MaximumUnitsCountLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54622), resourceCulture);
            }
        }
        
        public static string ExtensionLicensesTable_Company {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54720), resourceCulture);
            }
        }
        
        public static string ExtensionTerminalBindingPageViewModel_SearchTextBoxEmptyText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54784), resourceCulture);
            }
        }
        
        public static string ExtensionTerminalLicenseShowView_MaximumTerminalsCountLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(54908), resourceCulture);
            }
        }
        
        public static string FinishPageView_RetryCommandText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55030), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_BillingSuccessComment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55096), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_BillingSuccessHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55182), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_ErrorComment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55266), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_GetUpdateResult_FailureResultString {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55334), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_GetUpdateResult_FailureResultStringNoOne {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55448), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_GetUpdateResult_SuccessResultString {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55572), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_GetUpdateResult_SuccesTerminalProfileComment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55686), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_PageTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55818), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_PrepairingComment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55880), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_PrepairingErrorComment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(55958), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_PrepairingErrorHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56046), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_SavingHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56132), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_SavingHeaderFormat {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56200), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_SuccessComment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56280), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_SuccessHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56352), resourceCulture);
            }
        }
        
        public static string FinishPageViewModel_UploadProfileSuccess {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56422), resourceCulture);
            }
        }
        
        public static string Gateway_ChannelConfigurationColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56506), resourceCulture);
            }
        }
        
        public static string Gateway_ChannelTypeNameColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56590), resourceCulture);
            }
        }
        
        public static string Gateway_PortConfigurationColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56664), resourceCulture);
            }
        }
        
        public static string Gateway_PortProtocolColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56742), resourceCulture);
            }
        }
        
        public static string Gateway_PortTypeNameColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56810), resourceCulture);
            }
        }
        
        public static string Gateway_ProtocolConfigurationColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56878), resourceCulture);
            }
        }
        
        public static string Gateway_ProtocolNoConfigurationText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(56964), resourceCulture);
            }
        }
        
        public static string Gateway_ProtocolTypeNameColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57038), resourceCulture);
            }
        }
        
        public static string Gateway_RetranslationStatusAddedLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57114), resourceCulture);
            }
        }
        
        public static string Gateway_RetranslationStatusDeletedLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57192), resourceCulture);
            }
        }
        
        public static string Gateway_RetranslationStatusEditedLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57274), resourceCulture);
            }
        }
        
        public static string Gateway_RetranslationStatusRealLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57354), resourceCulture);
            }
        }
        
        public static string Gateway_TranslationMessagesCountColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57430), resourceCulture);
            }
        }
        
        public static string Gateway_TranslationNameColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57522), resourceCulture);
            }
        }
        
        public static string Gateway_TranslationProtocolColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57596), resourceCulture);
            }
        }
        
        public static string GatewayInstance_LoginError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57678), resourceCulture);
            }
        }
        
        public static string GatewayInstance_LoginFree {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57734), resourceCulture);
            }
        }
        
        public static string GatewayInstance_LoginUse {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57788), resourceCulture);
            }
        }
        
        public static string GatewayInstance_PortTab_StateColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57840), resourceCulture);
            }
        }
        
        public static string GatewayInstance_TranslationTab_StateColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(57926), resourceCulture);
            }
        }
        
        public static string GatewayOnlineDataView_TabHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58026), resourceCulture);
            }
        }
        
        public static string GatewayPort_AddCommand {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58092), resourceCulture);
            }
        }
        
        public static string GatewayPort_AddedStatus {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58140), resourceCulture);
            }
        }
        
        public static string GatewayPort_EditCommand {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58190), resourceCulture);
            }
        }
        
        public static string GatewayPort_EditedStatus {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58240), resourceCulture);
            }
        }
        
        public static string GatewayPort_RemoveCommand {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58292), resourceCulture);
            }
        }
        
        public static string GatewayPort_RemovedStatus {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58346), resourceCulture);
            }
        }
        
        public static string GatewayPort_StartCommand {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58400), resourceCulture);
            }
        }
        
        public static string GatewayPort_StartingStatus {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58452), resourceCulture);
            }
        }
        
        public static string GatewayPort_StateError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(58508), resourceCulture);
            }
        }
    }
}
