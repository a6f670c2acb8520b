/*
 * Hands out the extensions license reader and writer for a given format version: the V2 pair for
 * any version below 3, the V3 pair for version 3, and null for anything higher. The constructor
 * creates one instance of each reader and writer, and every call returns those same instances, so
 * all callers share them. Each V2 and V3 object is returned for both the license configuration
 * interface and the binding configuration interface. The class also turns verification error codes
 * into resource messages.
 */
using Scout.Licensing.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization.V2;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization.V3;

namespace Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization
{
    public class ExtensionsLicenseSerializer : ILicenseConfigurationSerializer, ILicenseBindingConfigurationSerializer
    {
        private readonly ExtensionsLicenseConfigurationWriterV2 licenseConfigurationWriterV2;
        private readonly ExtensionsLicenseConfigurationReaderV2 licenseConfigurationReaderV2;

        private readonly ExtensionsLicenseConfigurationWriterV3 licenseConfigurationWriterV3;
        private readonly ExtensionsLicenseConfigurationReaderV3 licenseConfigurationReaderV3;

        public ExtensionsLicenseSerializer()
        {
            licenseConfigurationReaderV2 = new ExtensionsLicenseConfigurationReaderV2();
            licenseConfigurationWriterV2 = new ExtensionsLicenseConfigurationWriterV2();

            licenseConfigurationReaderV3 = new ExtensionsLicenseConfigurationReaderV3();
            licenseConfigurationWriterV3 = new ExtensionsLicenseConfigurationWriterV3();
        }

        #region ILicenseSerializer implementation

        /// <summary>
        /// For example, version 2 or 0 gives the V2 reader, 3 gives the V3 reader, and 4 gives
        /// null, so callers must handle a null reader.
        /// </summary>
        ICustomReader<ILicenseConfiguration> ILicenseConfigurationSerializer.GetReader(int version)
        {
            if (version < 3)
            {
                return licenseConfigurationReaderV2;
            }
            if (version == 3)
            {
                return licenseConfigurationReaderV3;
            }

            return null;
        }

        /// <summary>
        /// This uses the same version rule as the license configuration reader, and hands back the
        /// same reader object.
        /// </summary>
        ICustomReader<ILicenseBindingConfiguration> ILicenseBindingConfigurationSerializer.GetReader(int version)
        {
            if (version < 3)
            {
                return licenseConfigurationReaderV2;
            }
            if (version == 3)
            {
                return licenseConfigurationReaderV3;
            }

            return null;
        }

        ICustomWriter<ILicenseBindingConfiguration> ILicenseBindingConfigurationSerializer.GetWriter(int version)
        {
            if (version < 3)
            {
                return licenseConfigurationWriterV2;
            }
            if (version == 3)
            {
                return licenseConfigurationWriterV3;
            }

            return null;
        }

        ICustomWriter<ILicenseConfiguration> ILicenseConfigurationSerializer.GetWriter(int version)
        {
            if (version < 3)
            {
                return licenseConfigurationWriterV2;
            }
            if (version == 3)
            {
                return licenseConfigurationWriterV3;
            }
            return null;
        }

        /// <summary>
        /// Only MaxCountExceeded has its own message, worded for too many units. A null code, or
        /// any other code such as DeviceTypeNotMatchLicense, falls through to the unknown-code
        /// text.
        /// </summary>
        public string GetErrorTextByErrorCode(int? errorCode)
        {
            if (errorCode == VerificationErrorCode.MaxCountExceeded)
            {
                return Properties.Resources.LicenseBinding_ValidationErrorMessage_TooManyUnits;
            }

            return Properties.Resources.LicenseBinding_ValidationErrorMessage_UnknownErrorCode;
        }
        #endregion
    }
}
