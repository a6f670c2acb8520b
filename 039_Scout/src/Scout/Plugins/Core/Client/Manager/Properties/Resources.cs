/*
 * Exposes the client manager plugin's localized strings as static read-only properties, each of
 * which looks up one fixed key in an embedded resource set. All properties go through one lazily
 * created ResourceManager bound to this assembly. Each lookup passes the shared Culture override,
 * so strings follow the calling thread's UI culture until Culture is set. Nothing has to be called
 * first: the first property read creates the manager, and a new Culture value takes effect on the
 * next read of any property.
 */
namespace Scout.Plugins.Core.Client.Manager.Properties {
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources {
        
        /// <summary>
        /// Holds the single ResourceManager after first use. It stays null until the
        /// ResourceManager getter runs and is never reset afterwards, so the base name and assembly
        /// chosen there hold for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager cachedResourceManager;
        
        /// <summary>
        /// Culture override shared by every lookup in the class. It is null by default, which makes
        /// GetString fall back to the current thread's CurrentUICulture. Because the field is
        /// static, a value set from one thread applies to lookups made on all threads.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor is internal and empty, and every member is static, so instances carry no
        /// state of their own. Code outside this assembly cannot create one.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // Creates the manager on first read and returns the cached one after that. There is no
            // lock: two threads reading at the same moment may each build a manager, and the field
            // keeps whichever assignment runs last. Both are built from the same base name and
            // assembly, so either answers lookups the same way.
            get {
                if (object.ReferenceEquals(cachedResourceManager, null)) {
                    // The base name must match the manifest name of the embedded .resources file
                    // for the neutral culture. If it does not, the failure appears as
                    // MissingManifestResourceException when a string is first requested. Satellite
                    // assemblies for other cultures are located relative to
                    // typeof(Resources).Assembly.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.Plugins.Core.Client.Manager.Properties.Resources", typeof(Resources).Assembly);
                    cachedResourceManager = temp;
                }
                // Returns the cached instance. ResourceManager keeps loaded resource sets per
                // culture, so repeated property reads reuse data already loaded instead of reading
                // the embedded resources again.
                return cachedResourceManager;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            // Returns the override exactly as stored, so null means no override is in effect, not
            // the invariant culture.
            get {
                return resourceCulture;
            }
            // Accepts any CultureInfo, including null, which restores the thread-based lookup. The
            // value is not checked. A culture without its own satellite resources resolves through
            // its parent chain down to the neutral resources: for example, fr-CA tries fr-CA, then
            // fr, then the neutral set, and returns the first entry found for the key.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Every property below follows one pattern. The getter passes a key literal spelled
        /// exactly like the property name, together with the shared resourceCulture, on every read.
        /// Nothing is cached per property, so if Culture changes between two reads, the second read
        /// returns text for the new culture.
        /// </summary>
        public static string AddTerminalsView_SerialsLabel {
            get {
                // GetString returns null when the key is missing from the resolved culture and
                // from every fallback culture. A key removed from the .resx therefore reaches
                // callers as null rather than as an exception.
                return ResourceManager.GetString("AddTerminalsView_SerialsLabel", resourceCulture);
            }
        }
        
        public static string AddTerminalsView_SerialsTooltip {
            get {
                return ResourceManager.GetString("AddTerminalsView_SerialsTooltip", resourceCulture);
            }
        }
        
        public static string AddTerminalsView_WarningLabel {
            get {
                return ResourceManager.GetString("AddTerminalsView_WarningLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is matched case-sensitively, because IgnoreCase is left at its default of false
        /// on the manager. A .resx entry that differs only in letter case would not be found, and
        /// the getter would return null.
        /// </summary>
        public static string AddTerminalsViewModel_BigRange {
            get {
                return ResourceManager.GetString("AddTerminalsViewModel_BigRange", resourceCulture);
            }
        }
        
        public static string AddTerminalsViewModel_InvalidRange {
            get {
                return ResourceManager.GetString("AddTerminalsViewModel_InvalidRange", resourceCulture);
            }
        }
        
        public static string AddTerminalsViewModel_InvalidSerial {
            get {
                return ResourceManager.GetString("AddTerminalsViewModel_InvalidSerial", resourceCulture);
            }
        }
        
        public static string AdminCannotDeleteHimselfWarningText {
            get {
                return ResourceManager.GetString("AdminCannotDeleteHimselfWarningText", resourceCulture);
            }
        }
        
        public static string AdminCannotDeleteHimselfWarningTitle {
            get {
                return ResourceManager.GetString("AdminCannotDeleteHimselfWarningTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property and its key both keep the spelling AdministartorsNavigationItemName.
        /// Renaming the property alone leaves the key unchanged and still resolving, while renaming
        /// only the .resx entry makes this getter return null.
        /// </summary>
        public static string AdministartorsNavigationItemName {
            get {
                return ResourceManager.GetString("AdministartorsNavigationItemName", resourceCulture);
            }
        }
        
        public static string AdministratorsNavigationItemDescription {
            get {
                return ResourceManager.GetString("AdministratorsNavigationItemDescription", resourceCulture);
            }
        }
        
        public static string AdministratorsView_ColumnNameHeader {
            get {
                return ResourceManager.GetString("AdministratorsView_ColumnNameHeader", resourceCulture);
            }
        }
        
        public static string BasicBindingEditor_Title {
            get {
                return ResourceManager.GetString("BasicBindingEditor_Title", resourceCulture);
            }
        }
        
        public static string BasicBindingPageView_TerminalsNoLicense {
            get {
                return ResourceManager.GetString("BasicBindingPageView_TerminalsNoLicense", resourceCulture);
            }
        }
        
        public static string BasicBindingPageView_TerminalsWithLicense {
            get {
                return ResourceManager.GetString("BasicBindingPageView_TerminalsWithLicense", resourceCulture);
            }
        }
        
        public static string BasicBindingPageView_UnitsNoLicense {
            get {
                return ResourceManager.GetString("BasicBindingPageView_UnitsNoLicense", resourceCulture);
            }
        }
        
        public static string BasicBindingPageView_UnitsWithLicense {
            get {
                return ResourceManager.GetString("BasicBindingPageView_UnitsWithLicense", resourceCulture);
            }
        }
        
        public static string BasicBindingPageViewModel_SearchTextBoxEmptyText {
            get {
                return ResourceManager.GetString("BasicBindingPageViewModel_SearchTextBoxEmptyText", resourceCulture);
            }
        }
        
        public static string BasicLicenseShowView_MaximumTerminalsCountLabel {
            get {
                return ResourceManager.GetString("BasicLicenseShowView_MaximumTerminalsCountLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The returned string is the raw resource text. No formatting is applied here, so any
        /// placeholders in the entry are left for the caller to fill.
        /// </summary>
        public static string Billing_Error {
            get {
                return ResourceManager.GetString("Billing_Error", resourceCulture);
            }
        }
        
        public static string BillingSaveFile_Error {
            get {
                return ResourceManager.GetString("BillingSaveFile_Error", resourceCulture);
            }
        }
        
        public static string BillingSaveFile_RenderError {
            get {
                return ResourceManager.GetString("BillingSaveFile_RenderError", resourceCulture);
            }
        }
        
        public static string BillingSaveFile_RewriteError {
            get {
                return ResourceManager.GetString("BillingSaveFile_RewriteError", resourceCulture);
            }
        }
        
        public static string BillingSaveFile_Successful {
            get {
                return ResourceManager.GetString("BillingSaveFile_Successful", resourceCulture);
            }
        }
        
        public static string ChangeHistoryItemViewModel_Empty {
            get {
                return ResourceManager.GetString("ChangeHistoryItemViewModel_Empty", resourceCulture);
            }
        }
        
        public static string Client_Configuration_IsUniversal {
            get {
                return ResourceManager.GetString("Client_Configuration_IsUniversal", resourceCulture);
            }
        }
        
        public static string Client_Configuration_TerminalsMaxCount {
            get {
                return ResourceManager.GetString("Client_Configuration_TerminalsMaxCount", resourceCulture);
            }
        }
        
        public static string CloneUser_Error {
            get {
                return ResourceManager.GetString("CloneUser_Error", resourceCulture);
            }
        }
        
        public static string CloneUserView_AccessRightsTitle {
            get {
                return ResourceManager.GetString("CloneUserView_AccessRightsTitle", resourceCulture);
            }
        }
        
        public static string CloneUserView_BlockingDescriptionLabel {
            get {
                return ResourceManager.GetString("CloneUserView_BlockingDescriptionLabel", resourceCulture);
            }
        }
        
        public static string CloneUserView_BusyIndicatorTitle {
            get {
                return ResourceManager.GetString("CloneUserView_BusyIndicatorTitle", resourceCulture);
            }
        }
        
        public static string CloneUserView_CheckLoginCommand {
            get {
                return ResourceManager.GetString("CloneUserView_CheckLoginCommand", resourceCulture);
            }
        }
        
        public static string CloneUserView_ConfirmPasswordLabel {
            get {
                return ResourceManager.GetString("CloneUserView_ConfirmPasswordLabel", resourceCulture);
            }
        }
        
        public static string CloneUserView_DescriptionLabel {
            get {
                return ResourceManager.GetString("CloneUserView_DescriptionLabel", resourceCulture);
            }
        }
        
        public static string CloneUserView_IsEnabledLabel {
            get {
                return ResourceManager.GetString("CloneUserView_IsEnabledLabel", resourceCulture);
            }
        }
        
        public static string CloneUserView_IsTemplatedUser {
            get {
                return ResourceManager.GetString("CloneUserView_IsTemplatedUser", resourceCulture);
            }
        }
        
        public static string CloneUserView_LoginLabel {
            get {
                return ResourceManager.GetString("CloneUserView_LoginLabel", resourceCulture);
            }
        }
        
        public static string CloneUserView_NameLabel {
            get {
                return ResourceManager.GetString("CloneUserView_NameLabel", resourceCulture);
            }
        }
        
        public static string CloneUserView_PasswordLabel {
            get {
                return ResourceManager.GetString("CloneUserView_PasswordLabel", resourceCulture);
            }
        }
        
        public static string CloneUserView_PhoneLabel {
            get {
                return ResourceManager.GetString("CloneUserView_PhoneLabel", resourceCulture);
            }
        }
        
        public static string CloneUserView_Title {
            get {
                return ResourceManager.GetString("CloneUserView_Title", resourceCulture);
            }
        }
        
        public static string CloneUserViewModel_CloneTag {
            get {
                return ResourceManager.GetString("CloneUserViewModel_CloneTag", resourceCulture);
            }
        }
        
        public static string CloneUserViewModel_LoginError {
            get {
                return ResourceManager.GetString("CloneUserViewModel_LoginError", resourceCulture);
            }
        }
        
        public static string CloneUserViewModel_LoginFree {
            get {
                return ResourceManager.GetString("CloneUserViewModel_LoginFree", resourceCulture);
            }
        }
        
        public static string CloneUserViewModel_LoginUse {
            get {
                return ResourceManager.GetString("CloneUserViewModel_LoginUse", resourceCulture);
            }
        }
        
        /// <summary>
        /// With Culture left null, the text depends on the UI culture of the thread that reads the
        /// property. Two threads with different CurrentUICulture values can get different text from
        /// this same property at the same time.
        /// </summary>
        public static string CustomData_Error_Saving {
            get {
                return ResourceManager.GetString("CustomData_Error_Saving", resourceCulture);
            }
        }
        
        public static string DataGrid_FullTextSearchText {
            get {
                return ResourceManager.GetString("DataGrid_FullTextSearchText", resourceCulture);
            }
        }
        
        public static string DataGrid_MessagesAreMissingText {
            get {
                return ResourceManager.GetString("DataGrid_MessagesAreMissingText", resourceCulture);
            }
        }
        
        public static string DataGrid_DelayStatusText {
            get {
                return ResourceManager.GetString("DataGrid_DelayStatusText", resourceCulture);
            }
        }
        
        public static string DataGrid_OnlineStatusText {
            get {
                return ResourceManager.GetString("DataGrid_OnlineStatusText", resourceCulture);
            }
        }
        
        public static string DataGrid_OfflineStatusText {
            get {
                return ResourceManager.GetString("DataGrid_OfflineStatusText", resourceCulture);
            }
        }
        
        public static string DataGrid_PrimaryPowerText {
            get {
                return ResourceManager.GetString("DataGrid_PrimaryPowerText", resourceCulture);
            }
        }
        
        public static string DataGrid_SatellitesCountText {
            get {
                return ResourceManager.GetString("DataGrid_SatellitesCountText", resourceCulture);
            }
        }
        
        public static string DataGrid_SecondaryPowerText {
            get {
                return ResourceManager.GetString("DataGrid_SecondaryPowerText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Enabled and Disabled texts are separate keys read by separate getters. A caller that
        /// picks one by a flag performs only the lookup for the branch it actually reads.
        /// </summary>
        public static string DeviceItemViewModel_DisabledText {
            get {
                return ResourceManager.GetString("DeviceItemViewModel_DisabledText", resourceCulture);
            }
        }
        
        public static string DeviceItemViewModel_EnabledText {
            get {
                return ResourceManager.GetString("DeviceItemViewModel_EnabledText", resourceCulture);
            }
        }
        
        public static string DispatcherItemViewModel_DisabledText {
            get {
                return ResourceManager.GetString("DispatcherItemViewModel_DisabledText", resourceCulture);
            }
        }
        
        public static string DispatcherItemViewModel_EnabledText {
            get {
                return ResourceManager.GetString("DispatcherItemViewModel_EnabledText", resourceCulture);
            }
        }
        
        public static string DownloadProfilePageView_DownloadProfile {
            get {
                return ResourceManager.GetString("DownloadProfilePageView_DownloadProfile", resourceCulture);
            }
        }
        
        public static string DownloadProfilePageViewModel_GetProfile_DefaultCheckedProfileText {
            get {
                return ResourceManager.GetString("DownloadProfilePageViewModel_GetProfile_DefaultCheckedProfileText", resourceCulture);
            }
        }
        
        public static string DownloadProfilePageViewModel_GetProfile_ProfileCheckedText {
            get {
                return ResourceManager.GetString("DownloadProfilePageViewModel_GetProfile_ProfileCheckedText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Long keys like this one are still a single flat entry. The underscores are part of the
        /// key string and imply no grouping or nesting in the resource lookup.
        /// </summary>
        public static string DownloadProfilePageViewModel_GetTerminalProfile_CantParceProfileData {
            get {
                return ResourceManager.GetString("DownloadProfilePageViewModel_GetTerminalProfile_CantParceProfileData", resourceCulture);
            }
        }
        
        public static string DownloadTerminalProfilesViewModel_Tooltip {
            get {
                return ResourceManager.GetString("DownloadTerminalProfilesViewModel_Tooltip", resourceCulture);
            }
        }
        
        public static string DriverBindingWizard_FinishPage_ErrorComment {
            get {
                return ResourceManager.GetString("DriverBindingWizard_FinishPage_ErrorComment", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ServerNotAvailable variants are keys separate from the plain ErrorComment and
        /// ErrorHeader ones. If this entry is missing, the getter returns null; it does not fall
        /// back to the shorter key.
        /// </summary>
        public static string DriverBindingWizard_FinishPage_ErrorComment_ServerNotAvailable {
            get {
                return ResourceManager.GetString("DriverBindingWizard_FinishPage_ErrorComment_ServerNotAvailable", resourceCulture);
            }
        }
        
        public static string DriverBindingWizard_FinishPage_ErrorHeader {
            get {
                return ResourceManager.GetString("DriverBindingWizard_FinishPage_ErrorHeader", resourceCulture);
            }
        }
        
        public static string DriverBindingWizard_FinishPage_ErrorHeader_ServerNotAvailable {
            get {
                return ResourceManager.GetString("DriverBindingWizard_FinishPage_ErrorHeader_ServerNotAvailable", resourceCulture);
            }
        }
        
        public static string DriverBindingWizard_FinishPage_SuccessComment {
            get {
                return ResourceManager.GetString("DriverBindingWizard_FinishPage_SuccessComment", resourceCulture);
            }
        }
        
        public static string DriverBindingWizard_FinishPage_SuccessHeader {
            get {
                return ResourceManager.GetString("DriverBindingWizard_FinishPage_SuccessHeader", resourceCulture);
            }
        }
        
        public static string DriversGroupsView_DescriptionColumnHeader {
            get {
                return ResourceManager.GetString("DriversGroupsView_DescriptionColumnHeader", resourceCulture);
            }
        }
        
        public static string DriversGroupsView_DriversCountColumnHeader {
            get {
                return ResourceManager.GetString("DriversGroupsView_DriversCountColumnHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three busy-indicator strings are independent lookups. Reading all three makes three
        /// GetString calls, but the resource set for a given culture is loaded by the shared
        /// manager only once.
        /// </summary>
        public static string DriversModule_DriversBusyIndicatorDeleting {
            get {
                return ResourceManager.GetString("DriversModule_DriversBusyIndicatorDeleting", resourceCulture);
            }
        }
        
        public static string DriversModule_DriversBusyIndicatorLoading {
            get {
                return ResourceManager.GetString("DriversModule_DriversBusyIndicatorLoading", resourceCulture);
            }
        }
        
        public static string DriversModule_DriversBusyIndicatorSaving {
            get {
                return ResourceManager.GetString("DriversModule_DriversBusyIndicatorSaving", resourceCulture);
            }
        }
        
        public static string DriverTabViewModel_SearchPlaceholderText {
            get {
                return ResourceManager.GetString("DriverTabViewModel_SearchPlaceholderText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The add and edit titles are distinct keys. A view model that switches between them reads
        /// whichever one it needs each time, so a Culture change between opening two dialogs is
        /// reflected in the second title.
        /// </summary>
        public static string EditDriversGroupViewModel_AddTitle {
            get {
                return ResourceManager.GetString("EditDriversGroupViewModel_AddTitle", resourceCulture);
            }
        }
        
        public static string EditDriversGroupViewModel_CompaniesHaveAccessToGroupText {
            get {
                return ResourceManager.GetString("EditDriversGroupViewModel_CompaniesHaveAccessToGroupText", resourceCulture);
            }
        }
        
        public static string EditDriversGroupViewModel_EditTitle {
            get {
                return ResourceManager.GetString("EditDriversGroupViewModel_EditTitle", resourceCulture);
            }
        }
        
        public static string EditDriverViewModel_DriverDataTabHeader {
            get {
                return ResourceManager.GetString("EditDriverViewModel_DriverDataTabHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// The class is declared partial, so hand-written helpers can live in another file as a
        /// further partial declaration of Resources in the same namespace and assembly. Such
        /// helpers can read ResourceManager and Culture like the generated properties do.
        /// </summary>
        public static string EditDriverViewModel_DriverTokensHeader {
            get {
                return ResourceManager.GetString("EditDriverViewModel_DriverTokensHeader", resourceCulture);
            }
        }
    }
}
