/*
 * Gives the licensing infrastructure the terminals license reader and writer, whatever version is
 * requested. The constructor creates one TerminalsLicenseConfigurationReader and one
 * LicenseConfigurationWriter. Every GetReader and GetWriter call returns that same pair for both
 * the license interface and the binding interface. Verification error codes are turned into
 * resource messages.
 */
using Scout.Licensing.Infrastructure;
using Scout.Infrastructure.Serialization;
using LicenseWriterAdapters;

namespace Scout.CoreLicenses.Infrastructure.TerminalsLicense.Serialization
{
    public class TerminalsLicenseSerializer : ILicenseConfigurationSerializer, ILicenseBindingConfigurationSerializer
    {
        private readonly LicenseConfigurationWriter customWriters;
        private readonly TerminalsLicenseConfigurationReader licenseConfigurationReader;

        public TerminalsLicenseSerializer()
        {
            licenseConfigurationReader = new TerminalsLicenseConfigurationReader();
            customWriters = new LicenseConfigurationWriter();
        }
        #region ILicenseSerializer implementation

        ICustomReader<ILicenseConfiguration> ILicenseConfigurationSerializer.GetReader(int version)
        {
            // Any version, including those above 3 for which the extensions serializer returns
            // null, gets this same reader.
            return licenseConfigurationReader;
        }

        ICustomReader<ILicenseBindingConfiguration> ILicenseBindingConfigurationSerializer.GetReader(int version)
        {
            return licenseConfigurationReader;
        }

        ICustomWriter<ILicenseBindingConfiguration> ILicenseBindingConfigurationSerializer.GetWriter(int version)
        {
            return customWriters;
        }

        ICustomWriter<ILicenseConfiguration> ILicenseConfigurationSerializer.GetWriter(int version)
        {
            return customWriters;
        }

        /// <summary>
        /// MaxCountExceeded maps to the too-many-terminals text and DeviceTypeNotMatchLicense maps
        /// to the device-type text. A null code and every other code give the unknown-code message.
        /// </summary>
        public string GetErrorTextByErrorCode(int? errorCode)
        {
            if (errorCode == VerificationErrorCode.MaxCountExceeded)
            {
                return Properties.Resources.LicenseBinding_ValidationErrorMessage_TooManyTerminals;
            }

            if (errorCode == VerificationErrorCode.DeviceTypeNotMatchLicense)
            {
                return Properties.Resources.LicenseBinding_ValidationErrorMessage_DeviceTypeNotAllowed;
            }

            return Properties.Resources.LicenseBinding_ValidationErrorMessage_UnknownErrorCode;
        }
        #endregion
    }
}
