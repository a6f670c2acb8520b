namespace Scout.Plugins.Core.Client.Manager {
    
    
    /// <summary>
    /// The option texts of the port protocol editors' display text (joined with no separator, so
    /// each ends in its own); read from I18nResources.resx beside it.
    /// </summary>
    public class I18nResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal I18nResources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.Plugins.Core.Client.Manager.I18nResources", typeof(I18nResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static string I18n_AcceptUnregisteredTerminals_ {
            get {
                return ResourceManager.GetString("I18n_AcceptUnregisteredTerminals_", resourceCulture);
            }
        }
        
        public static string I18n_FilterUnknownDataPacks_ {
            get {
                return ResourceManager.GetString("I18n_FilterUnknownDataPacks_", resourceCulture);
            }
        }
        
        public static string I18n_ProtocolLogEnabled_ {
            get {
                return ResourceManager.GetString("I18n_ProtocolLogEnabled_", resourceCulture);
            }
        }
        
        public static string I18n_UseTerminalAutoCreation_ {
            get {
                return ResourceManager.GetString("I18n_UseTerminalAutoCreation_", resourceCulture);
            }
        }
    }
}
