/*
 * Hands out versioned readers and writers for basic license data and maps verification error codes
 * to localized messages. One reader and one writer for each format version (1 and 2) are built in
 * the constructor and reused for every request. Binding configuration calls choose by version
 * number. License configuration calls always receive the version 2 objects.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;



namespace Scout.CoreLicenses.Infrastructure.BasicLicense.Serialization
{
    public class BasicLicenseSerializer : ILicenseConfigurationSerializer, ILicenseBindingConfigurationSerializer
    {
        
        
        private readonly BasicLicenseConfigurationWriter m_V1_BindingWriter;
        private readonly BasicLicenseConfigurationWriter m_V2_BindingWriter;

        private readonly BasicLicenseConfigurationReader m_V1_Reader;
        private readonly BasicLicenseConfigurationReader m_V2_Reader;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BasicLicenseSerializer()
        {
            m_V1_BindingWriter = new BasicLicenseConfigurationWriter(1);
            m_V2_BindingWriter = new BasicLicenseConfigurationWriter(2);

            m_V1_Reader = new BasicLicenseConfigurationReader(1);
            m_V2_Reader = new BasicLicenseConfigurationReader(2);
        }

        /// <summary>
        /// The version argument is not consulted; every request gets the version 2 writer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ICustomWriter<ILicenseConfiguration> ILicenseConfigurationSerializer.GetWriter(int version)
        {
            return m_V2_BindingWriter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ICustomReader<ILicenseConfiguration> ILicenseConfigurationSerializer.GetReader(int version)
        {
            return m_V2_Reader;
        }


        /// <summary>
        /// Only version 1 selects the older reader. Any other number, including 0, a negative value
        /// or 3, falls back to version 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ICustomReader<ILicenseBindingConfiguration> ILicenseBindingConfigurationSerializer.GetReader(int version)
        {
            switch (version)
            {
                case 1:
                    return m_V1_Reader;
                default:
                    return m_V2_Reader;
            }
        }

        /// <summary>
        /// Mirrors the reader selection, so data written as version 1 is read back with the version
        /// 1 reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ICustomWriter<ILicenseBindingConfiguration> ILicenseBindingConfigurationSerializer.GetWriter(int version)
        {
            switch (version)
            {
                case 1:
                    return m_V1_BindingWriter;
                default:
                    return m_V2_BindingWriter;
            }
        }

        /// <summary>
        /// Two known codes map to specific resource strings; any code that matches neither returns
        /// the unknown-error text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetErrorTextByErrorCode(int? errorCode)
        {
            if (errorCode == VerificationErrorCode.MaxCountExceeded)
            {
                return Properties.Resources.LicenseBinding_ValidationErrorMessage_TooManyTerminals;
            }
            if (errorCode == VerificationErrorCode.ProtocolNotMatchStandardLicense)
            {
                return Properties.Resources.LicenseBinding_ValidationErrorMessage_StandartlLicenseValidationFaild;
            }
            return Properties.Resources.LicenseBinding_ValidationErrorMessage_UnknownErrorCode;
        }
    }
}
