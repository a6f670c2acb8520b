namespace Scout.Plugins.Core.Client.Manager.Properties {
    public partial class Resources {

        public static string EditUserView_IsExtendedFunctionalityCheckboxText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46038), resourceCulture);
            }
        }

        public static string EditUserView_IsTemplatedUser {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46138), resourceCulture);
            }
        }

        public static string EditUserView_LoginLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46198), resourceCulture);
            }
        }

        public static string EditUserView_NameLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46248), resourceCulture);
            }
        }

        public static string EditUserView_PasswordLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46296), resourceCulture);
            }
        }

        public static string EditUserView_PhoneLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46352), resourceCulture);
            }
        }

        public static string EditUserView_PositionDescriptionColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46402), resourceCulture);
            }
        }

        public static string EditUserView_PositionNameColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46494), resourceCulture);
            }
        }

        public static string EditUserView_PositionRoleColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46572), resourceCulture);
            }
        }

        public static string EditUserView_ReenterPassword {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46650), resourceCulture);
            }
        }

        public static string EditUserView_ScopeDescriptionColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46710), resourceCulture);
            }
        }

        public static string EditUserView_ScopeNameColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46796), resourceCulture);
            }
        }

        public static string EditUserView_ScopeRoleColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46868), resourceCulture);
            }
        }

        public static string EditUserView_ScopeRoleDescriptionColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(46940), resourceCulture);
            }
        }

        public static string EditUserViewModel_Error {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47034), resourceCulture);
            }
        }

        public static string EditUserViewModel_LoginError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47084), resourceCulture);
            }
        }

        public static string EditUserViewModel_LoginFree {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47144), resourceCulture);
            }
        }

        public static string EditUserViewModel_LoginUse {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47202), resourceCulture);
            }
        }

        public static string EditView_AddDriverToken {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47258), resourceCulture);
            }
        }

        public static string EditView_AdditionalPhoneNumberLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47308), resourceCulture);
            }
        }

        public static string EditView_AddressLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47382), resourceCulture);
            }
        }

        public static string EditView_BusyIndicatorTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47428), resourceCulture);
            }
        }

        public static string EditView_CategoryLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47486), resourceCulture);
            }
        }

        public static string EditView_ChangeImageButtonLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47534), resourceCulture);
            }
        }

        public static string EditView_ClassLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47600), resourceCulture);
            }
        }

        public static string EditView_DateOfBirthLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47642), resourceCulture);
            }
        }

        public static string EditView_DescriptionLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47696), resourceCulture);
            }
        }

        public static string EditView_DriverTokenLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47750), resourceCulture);
            }
        }

        public static string EditView_DrivingLicenseNumberLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47804), resourceCulture);
            }
        }

        public static string EditView_EmailLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47876), resourceCulture);
            }
        }

        public static string EditView_FirstNameLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47918), resourceCulture);
            }
        }

        public static string EditView_LastNameLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(47968), resourceCulture);
            }
        }

        public static string EditView_MainPhoneNumberLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48016), resourceCulture);
            }
        }

        public static string EditView_NameLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48078), resourceCulture);
            }
        }

        public static string EditView_PassportDataLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48118), resourceCulture);
            }
        }

        public static string EditView_PatronimicNameLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48174), resourceCulture);
            }
        }

        public static string EditView_PositionDataLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48234), resourceCulture);
            }
        }

        public static string EditView_ScopeLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48290), resourceCulture);
            }
        }

        public static string EditView_TableNumberDataLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48332), resourceCulture);
            }
        }

        public static string EditView_TeamNameLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48394), resourceCulture);
            }
        }

        public static string EgtsProtocolConfigurationEditor_GetConfigurationDisplayText_EgtsAttempsCount {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48442), resourceCulture);
            }
        }

        public static string EgtsProtocolConfigurationView_AttempsCountText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48598), resourceCulture);
            }
        }

        public static string EgtsProtocolConfigurationView_LogEnabled {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48694), resourceCulture);
            }
        }

        public static string EgtsTranslationEditView_RepeatTimesLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48778), resourceCulture);
            }
        }

        public static string EgtsTranslationEditView_UseDispatcherId {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48862), resourceCulture);
            }
        }

        public static string EmployeeView_EmployeePageTitle {
            get {
                return ResourceManager.GetString("EmployeeView_EmployeePageTitle", resourceCulture);
            }
        }
        
        public static string EmployeeLicenseFilterOption_Text_EmployeesWithLicenses {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(48944), resourceCulture);
            }
        }

        public static string EmployeeLicenseFilterOption_Text_EmployeesWithoutLicenses {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49056), resourceCulture);
            }
        }

        public static string EmployeeLicenseFilterOption_Text_ShowAllEmployees {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49174), resourceCulture);
            }
        }

        public static string EmployeeTab_DeleteEmployeeGroupQuestion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49276), resourceCulture);
            }
        }

        public static string EmployeeTab_DeleteEmployeeGroupQuestion_EmployeesCountComment {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49358), resourceCulture);
            }
        }

        public static string EmployeeTab_DeleteEmployeeQuestion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49484), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_AdditionalPhoneNumber {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49556), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_Address {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49676), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_Category {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49768), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_Class {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49862), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_DateOfBirth {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(49950), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_DrivingLicenseNumber {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50050), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_Email {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50168), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_FirstName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50256), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_GroupName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50352), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_LastName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50448), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_PassportData {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50542), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_PatronicName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50644), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_Position {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50746), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_TableNumber {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50840), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_TeamName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(50940), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExcelColumnName_Tokens {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51034), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExportToExcel_MainPhoneNumber {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51124), resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExportToExcel_FileName {
            get {
                return ResourceManager.GetString("EmployeeTabViewModel_ExportToExcel_FileName", resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExportToExcel_DefaultExt {
            get {
                return ResourceManager.GetString("EmployeeTabViewModel_ExportToExcel_DefaultExt", resourceCulture);
            }
        }

        public static string EmployeeTabViewModel_ExportToExcel_TableFiles {
            get {
                return ResourceManager.GetString("EmployeeTabViewModel_ExportToExcel_TableFiles", resourceCulture);
            }
        }

        public static string DriverTabViewModel_ExportToExcel_Error {
            get {
                return ResourceManager.GetString("DriverTabViewModel_ExportToExcel_Error", resourceCulture);
            }
        }

        public static string Errors_ConfigAccessError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51228), resourceCulture);
            }
        }

        public static string ExportUser_CanNotExportUsers_ErrorText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51280), resourceCulture);
            }
        }

        public static string ExportUser_ExcelTable_CompanyColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51360), resourceCulture);
            }
        }

        public static string ExportUser_ExcelTable_UserLoginColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51446), resourceCulture);
            }
        }

        public static string ExportUser_ExcelTable_UserNameColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51536), resourceCulture);
            }
        }

        public static string ExportUser_ExcelTable_UserPhoneNumberColumnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51624), resourceCulture);
            }
        }

        public static string ExtendedAddManyTerminalsTabViewModel_SelectAllNotificationText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51726), resourceCulture);
            }
        }

        public static string ExtendedAddTerminals_TerminalsHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51854), resourceCulture);
            }
        }

        public static string ExtendedAddTerminals_UnitsHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51930), resourceCulture);
            }
        }

        public static string ExtendedEditTerminal_CreateUnit {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringTable.StringLookup.GetResourceString(51998), resourceCulture);
            }
        }
    }
}
