namespace Scout.Plugins.Core.Client.Manager.Properties {
    public partial class Resources {
        
        public static string WizardBasic_terminalsLoadError {
            get {
                return ResourceManager.GetString("WizardBasic_terminalsLoadError", resourceCulture);
            }
        }
        
        public static string WizardBasic_terminalsPreLoad {
            get {
                return ResourceManager.GetString("WizardBasic_terminalsPreLoad", resourceCulture);
            }
        }
        
        public static string WizardBasic_wrongTerminalsHeader {
            get {
                return ResourceManager.GetString("WizardBasic_wrongTerminalsHeader", resourceCulture);
            }
        }
        
        public static string WizardDriverBindingTooltip {
            get {
                return ResourceManager.GetString("WizardDriverBindingTooltip", resourceCulture);
            }
        }
        
        public static string WizardExtension_step1 {
            get {
                return ResourceManager.GetString("WizardExtension_step1", resourceCulture);
            }
        }
        
        public static string WizardExtension_step2 {
            get {
                return ResourceManager.GetString("WizardExtension_step2", resourceCulture);
            }
        }
        
        public static string WizardExtension_step3 {
            get {
                return ResourceManager.GetString("WizardExtension_step3", resourceCulture);
            }
        }
        
        public static string WizardExtensions_WrongEmployeesHeader {
            get {
                return ResourceManager.GetString("WizardExtensions_WrongEmployeesHeader", resourceCulture);
            }
        }
        
        public static string WizardExtensions_WrongUnitsHeader {
            get {
                return ResourceManager.GetString("WizardExtensions_WrongUnitsHeader", resourceCulture);
            }
        }
        
        public static string WizardExtensionTerminal_step1 {
            get {
                return ResourceManager.GetString("WizardExtensionTerminal_step1", resourceCulture);
            }
        }
        
        public static string WizardExtensionTerminal_step2 {
            get {
                return ResourceManager.GetString("WizardExtensionTerminal_step2", resourceCulture);
            }
        }
        
        public static string WizardExtensionTerminal_step3 {
            get {
                return ResourceManager.GetString("WizardExtensionTerminal_step3", resourceCulture);
            }
        }
        
        public static string WizardView_NavigationBackTitle {
            get {
                return ResourceManager.GetString("WizardView_NavigationBackTitle", resourceCulture);
            }
        }
        
        public static string WizardView_NavigationFinishTitle {
            get {
                return ResourceManager.GetString("WizardView_NavigationFinishTitle", resourceCulture);
            }
        }
        
        public static string WizardView_NavigationNextTitle {
            get {
                return ResourceManager.GetString("WizardView_NavigationNextTitle", resourceCulture);
            }
        }
        
        public static string ExtendedEditTerminalViewModel_License_general_error {
            get {
                return ResourceManager.GetString("ExtendedEditTerminalViewModel_License_general_error", resourceCulture);
            }
        }
        
        public static string AddTerminalsViewModel_InvalidSerialInterval {
            get {
                return ResourceManager.GetString("AddTerminalsViewModel_InvalidSerialInterval", resourceCulture);
            }
        }
        
        public static string AddTerminalsViewModel_WrongFormateInputingSerials {
            get {
                return ResourceManager.GetString("AddTerminalsViewModel_WrongFormateInputingSerials", resourceCulture);
            }
        }
    }
}
