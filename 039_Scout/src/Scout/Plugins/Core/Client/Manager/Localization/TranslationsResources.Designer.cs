namespace Scout.Plugins.Core.Client.Manager.Localization {
    
    
    /// <summary>
    /// Texts of the gateway translations list; read from TranslationsResources.resx beside it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TranslationsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal TranslationsResources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Scout.Plugins.Core.Client.Manager.Localization.TranslationsResources", typeof(TranslationsResources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string GatewayTranslationsView_MessagesCountFmt {
            get {
                return ResourceManager.GetString("GatewayTranslationsView_MessagesCountFmt");
            }
        }
    }
}
