namespace Scout.Plugins.Core.Client.Manager.Localization {
    
    
    /// <summary>
    /// The names of the masked fields and objects on the field-validation (mask) pages; read from
    /// Strings.resx beside it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.Plugins.Core.Client.Manager.Localization.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string MaskValidationFieldNameEmail {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameEmail", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNameFirstName {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameFirstName", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNameGarageNumber {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameGarageNumber", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNameLastName {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameLastName", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNameName {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameName", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNamePatronymicName {
            get {
                return ResourceManager.GetString("MaskValidationFieldNamePatronymicName", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNamePhone {
            get {
                return ResourceManager.GetString("MaskValidationFieldNamePhone", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNameStateNumber {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameStateNumber", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNameUnknown {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameUnknown", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNameVinNumber {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameVinNumber", resourceCulture);
            }
        }
        
        public static string MaskValidationFieldNameYear {
            get {
                return ResourceManager.GetString("MaskValidationFieldNameYear", resourceCulture);
            }
        }
        
        public static string MaskValidationObjectDriver {
            get {
                return ResourceManager.GetString("MaskValidationObjectDriver", resourceCulture);
            }
        }
        
        public static string MaskValidationObjectUnit {
            get {
                return ResourceManager.GetString("MaskValidationObjectUnit", resourceCulture);
            }
        }
        
        public static string MaskValidationUpdateTitle {
            get {
                return ResourceManager.GetString("MaskValidationUpdateTitle", resourceCulture);
            }
        }
    }
}
