/*
 * Defines the integer verification error codes 1 to 4. They are static readonly fields rather than
 * constants, so they cannot be used as switch case labels.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;
using System.CodeDom.Compiler;
using Scout.CoreLicenses.Infrastructure.Properties;

namespace Scout.CoreLicenses.Infrastructure
{
    public static class VerificationErrorCode
    {
        public static readonly int MaxCountExceeded = 1;

        public static readonly int ProtocolNotMatchStandardLicense = 2;
        public static readonly int DeviceTypeNotMatchLicense = 3;
        public static readonly int InvalidLicenseConfiguration = 4;
    }
}
