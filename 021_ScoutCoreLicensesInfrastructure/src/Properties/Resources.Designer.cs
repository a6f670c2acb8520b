using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Resources;
using System.Globalization;

namespace Scout.CoreLicenses.Infrastructure.Properties
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources
    {
        private static ResourceManager _resourceMan;

        private static CultureInfo _resourceCulture;

        internal Resources()
        { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_resourceMan == null)
                    _resourceMan = new ResourceManager("Scout.CoreLicenses.Infrastructure.Properties.Resources", typeof(Resources).Assembly);

                return _resourceMan;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _resourceCulture; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _resourceCulture = value; }
        }

        public static string LicenseBinding_ValidationErrorMessage_DeviceTypeNotAllowed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ResourceManager.GetString("LicenseBinding_ValidationErrorMessage_DeviceTypeNotAllowed", Culture); }
        }

        public static string LicenseBinding_ValidationErrorMessage_StandartlLicenseValidationFaild
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ResourceManager.GetString("LicenseBinding_ValidationErrorMessage_StandartlLicenseValidationFaild", Culture); }
        }

        public static string LicenseBinding_ValidationErrorMessage_TooManyTerminals
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ResourceManager.GetString("LicenseBinding_ValidationErrorMessage_TooManyTerminals", Culture); }
        }

        public static string LicenseBinding_ValidationErrorMessage_TooManyUnits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ResourceManager.GetString("LicenseBinding_ValidationErrorMessage_TooManyUnits", Culture); }
        }

        public static string LicenseBinding_ValidationErrorMessage_UnknownErrorCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ResourceManager.GetString("LicenseBinding_ValidationErrorMessage_UnknownErrorCode", Culture); }
        }
    }
}
