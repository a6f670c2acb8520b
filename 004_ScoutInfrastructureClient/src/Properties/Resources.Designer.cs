namespace Scout.Infrastructure.Client.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.Infrastructure.Client.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Alert_CopyToClipboardCommand {
            get {
                return ResourceManager.GetString("Alert_CopyToClipboardCommand", resourceCulture);
            }
        }
        
        public static string Alert_DotNetVersionLabel {
            get {
                return ResourceManager.GetString("Alert_DotNetVersionLabel", resourceCulture);
            }
        }
        
        public static string Alert_ExceptionMessageLabel {
            get {
                return ResourceManager.GetString("Alert_ExceptionMessageLabel", resourceCulture);
            }
        }
        
        public static string Alert_ExceptionTypeLabel {
            get {
                return ResourceManager.GetString("Alert_ExceptionTypeLabel", resourceCulture);
            }
        }
        
        public static string Alert_MailTitle {
            get {
                return ResourceManager.GetString("Alert_MailTitle", resourceCulture);
            }
        }
        
        public static string Alert_MemoryUsageLabel {
            get {
                return ResourceManager.GetString("Alert_MemoryUsageLabel", resourceCulture);
            }
        }
        
        public static string Alert_OSVersionLabel {
            get {
                return ResourceManager.GetString("Alert_OSVersionLabel", resourceCulture);
            }
        }
        
        public static string Alert_ScoutVersionLabel {
            get {
                return ResourceManager.GetString("Alert_ScoutVersionLabel", resourceCulture);
            }
        }
        
        public static string Alert_SendMessageCommand {
            get {
                return ResourceManager.GetString("Alert_SendMessageCommand", resourceCulture);
            }
        }
        
        public static string Alert_ShutdownCommand {
            get {
                return ResourceManager.GetString("Alert_ShutdownCommand", resourceCulture);
            }
        }
        
        public static string Alert_SkipCommand {
            get {
                return ResourceManager.GetString("Alert_SkipCommand", resourceCulture);
            }
        }
        
        public static string Alert_SkipCommandAlert {
            get {
                return ResourceManager.GetString("Alert_SkipCommandAlert", resourceCulture);
            }
        }
        
        public static string Alert_StackTraceLabel {
            get {
                return ResourceManager.GetString("Alert_StackTraceLabel", resourceCulture);
            }
        }
        
        public static string Alert_Title {
            get {
                return ResourceManager.GetString("Alert_Title", resourceCulture);
            }
        }
        
        public static string Client_Configuration_TerminalsMaxCount {
            get {
                return ResourceManager.GetString("Client_Configuration_TerminalsMaxCount", resourceCulture);
            }
        }
        
        public static string Client_Configuration_UnitsMaxCount {
            get {
                return ResourceManager.GetString("Client_Configuration_UnitsMaxCount", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationText {
            get {
                return ResourceManager.GetString("DeleteConfirmationText", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationTitle {
            get {
                return ResourceManager.GetString("DeleteConfirmationTitle", resourceCulture);
            }
        }
        
        public static string DialogButton_Apply {
            get {
                return ResourceManager.GetString("DialogButton_Apply", resourceCulture);
            }
        }
        
        public static string DialogButton_Cancel {
            get {
                return ResourceManager.GetString("DialogButton_Cancel", resourceCulture);
            }
        }
        
        public static string DialogButton_Close {
            get {
                return ResourceManager.GetString("DialogButton_Close", resourceCulture);
            }
        }
        
        public static string DialogButton_No {
            get {
                return ResourceManager.GetString("DialogButton_No", resourceCulture);
            }
        }
        
        public static string DialogButton_Ok {
            get {
                return ResourceManager.GetString("DialogButton_Ok", resourceCulture);
            }
        }
        
        public static string DialogButton_Save {
            get {
                return ResourceManager.GetString("DialogButton_Save", resourceCulture);
            }
        }
        
        public static string DialogButton_Yes {
            get {
                return ResourceManager.GetString("DialogButton_Yes", resourceCulture);
            }
        }
        
        public static string DialogHelper_MessageTitle {
            get {
                return ResourceManager.GetString("DialogHelper_MessageTitle", resourceCulture);
            }
        }
        
        public static string DialogHelper_QuestionTitle {
            get {
                return ResourceManager.GetString("DialogHelper_QuestionTitle", resourceCulture);
            }
        }
        
        public static string HttpStatus_UnauthorizedWithoutUsername {
            get {
                return ResourceManager.GetString("HttpStatus_UnauthorizedWithoutUsername", resourceCulture);
            }
        }
        
        public static string HttpStatus_Unavailable {
            get {
                return ResourceManager.GetString("HttpStatus_Unavailable", resourceCulture);
            }
        }
        
        public static string PasswordValidationError {
            get {
                return ResourceManager.GetString("PasswordValidationError", resourceCulture);
            }
        }
        
        public static string TimeSpanControl_HourLabel {
            get {
                return ResourceManager.GetString("TimeSpanControl_HourLabel", resourceCulture);
            }
        }
        
        public static string TimeSpanControl_MinuteLabel {
            get {
                return ResourceManager.GetString("TimeSpanControl_MinuteLabel", resourceCulture);
            }
        }
        
        public static string TimeSpanControl_SecondLabel {
            get {
                return ResourceManager.GetString("TimeSpanControl_SecondLabel", resourceCulture);
            }
        }
        
        public static string Validation_DateTimeError {
            get {
                return ResourceManager.GetString("Validation_DateTimeError", resourceCulture);
            }
        }
        
        public static string Validation_DateTimeIntervalError {
            get {
                return ResourceManager.GetString("Validation_DateTimeIntervalError", resourceCulture);
            }
        }
        
        public static string Validation_EmptyFieldError {
            get {
                return ResourceManager.GetString("Validation_EmptyFieldError", resourceCulture);
            }
        }
        
        public static string Validation_InvalidFormatError {
            get {
                return ResourceManager.GetString("Validation_InvalidFormatError", resourceCulture);
            }
        }
        
        public static string Validation_MustBeSpecifiedError {
            get {
                return ResourceManager.GetString("Validation_MustBeSpecifiedError", resourceCulture);
            }
        }
        
        public static string Validation_OutOfRangeError {
            get {
                return ResourceManager.GetString("Validation_OutOfRangeError", resourceCulture);
            }
        }
        
        public static string Validation_TelegramUsernameField {
            get {
                return ResourceManager.GetString("Validation_TelegramUsernameField", resourceCulture);
            }
        }
        
        public static string Wizard_Back {
            get {
                return ResourceManager.GetString("Wizard_Back", resourceCulture);
            }
        }
        
        public static string Wizard_Finish {
            get {
                return ResourceManager.GetString("Wizard_Finish", resourceCulture);
            }
        }
        
        public static string Wizard_Next {
            get {
                return ResourceManager.GetString("Wizard_Next", resourceCulture);
            }
        }
    }
}
