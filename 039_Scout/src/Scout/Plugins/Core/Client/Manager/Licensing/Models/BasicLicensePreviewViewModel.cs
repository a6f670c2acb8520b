/*
 * Copies a basic license preview DTO into read-only properties for display, wraps the license and
 * binding statuses in status view models and precomputes the terminal usage text. All values are
 * set once in the constructor through private setters, and no change notifications are raised.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public class BasicLicensePreviewViewModel : ILicensePreview
    {
        public BasicLicensePreviewViewModel(Scout.Plugins.Core.Licensing.BasicLicensePreviewDto licenseDto)
        {
            // A null DTO is replaced by a default-constructed one, so the copies below read its
            // defaults instead of throwing.
            if (licenseDto == null)
            {
                licenseDto = new Scout.Plugins.Core.Licensing.BasicLicensePreviewDto();
            }

            LicenseId = licenseDto.LicenseId;
            CompanyId = licenseDto.CompanyId;
            BindingId = licenseDto.BindingId;

            // Version is taken from the DTO's binding version and kept as a string, unlike the
            // integer Version of the extension preview.
            Version = licenseDto.BindingVersion;

            LicenseStatus = new LicenseStatusViewModel(licenseDto.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(licenseDto.BindingStatus);

            ActivationDate = licenseDto.ActivationDate;
            ExpirationDate = licenseDto.ExpirationDate;

            TerminalMaxCount = licenseDto.TerminalMaxCount;
            TerminalCount = licenseDto.TerminalCount;
            // This runs after both counts are assigned. For example, max 10 and used 3 give "3 из
            // 10".
            TerminalMaxToUsedFraction = GetMaxToUsedFraction(TerminalMaxCount, TerminalCount);

            ViewLicense = new ViewLicenseViewModel(licenseDto.IsUniversal);
            // This is always true for this preview type, whatever the counts are.
            CanBeBound = true;
        }

        public bool CanBeBound { get; private set; }

        public Guid LicenseId { get; private set; }

        public Guid CompanyId { get; private set; }

        public Guid BindingId { get; private set; }

        public string Version { get; private set; }

        public LicenseStatusViewModel LicenseStatus { get; private set; }

        public LicenseStatusViewModel BindingStatus { get; private set; }

        public DateTime ActivationDate { get; private set; }

        public DateTime ExpirationDate { get; private set; }

        public int TerminalMaxCount { get; private set; }

        public int TerminalCount { get; private set; }

        public string TerminalMaxToUsedFraction { get; private set; }

        /// <summary>
        /// The used count comes first, then the max. A zero max still produces text such as "0 из
        /// 0" here, with no placeholder.
        /// </summary>
        private string GetMaxToUsedFraction(int maxCount, int usedCount)
        {
            return string.Format("{0} из {1}", usedCount, maxCount);
        }

        public ViewLicenseViewModel ViewLicense { get; private set; }
    }
}
