/*
 * Carries one license and its binding to a company: Guid identifiers, type and status, separate
 * license and binding version numbers, and validity dates. It also holds two configurations, each
 * paired with signature bytes and a signature timestamp.
 */
using System;
using Scout.Licensing.Infrastructure;

namespace Scout.Plugins.Core.Licensing
{
    public class LicenseDto
    {
        public Guid LicenseId { get; set; }
        public Guid BindingId { get; set; }
        public Guid CompanyId { get; set; }

        public Guid LicenseType { get; set; }
        public Guid LicenseStatus { get; set; }
        public Guid BindingStatus { get; set; }

        public int LicenseVersion { get; set; }
        public int BindingVersion { get; set; }

        /// <summary>
        /// Every member is a plain settable property, so any date not filled in stays
        /// DateTime.MinValue and any Guid stays Guid.Empty.
        /// </summary>
        public DateTime ActivationDate { get; set; }
        public DateTime ExpirationDate { get; set; }

        public ILicenseConfiguration Configuration { get; set; }
        public byte[] ConfigurationSignature { get; set; }
        public DateTime ConfigurationSignatureTimestamp { get; set; }

        public ILicenseBindingConfiguration BindingConfiguration { get; set; }
        public byte[] BindingConfigurationSignature { get; set; }
        public DateTime BindingConfigurationSignatureTimestamp { get; set; }
    }
}
