/*
 * Turns an extension license preview DTO into bindable properties for statuses, dates, unit and
 * employee limits, and a comma-joined list of extensions. The constructor copies the values and
 * builds the usage fraction texts. Later, the UnitCount and EmployeeCount setters rebuild those
 * texts and raise change notifications through ViewModelBase. IsLicensingUnits and
 * IsLicensingEmployees are derived from the maximum counts, and CanBeBound is fixed from them at
 * construction.
 */
using Scout.Infrastructure.Client;
using System;
using System.Collections.Generic;
using System.Text;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public class ExtensionLicensePreviewViewModel : ViewModelBase, ILicensePreview
    {
        /// <summary>
        /// These backing fields let the count setters refresh the fraction text and raise
        /// notifications.
        /// </summary>
        private int _unitCount;
        private int _employeeCount;

        public ExtensionLicensePreviewViewModel(Scout.Plugins.Core.Licensing.ExtensionLicensePreviewDto licenseDto)
        {
            if (licenseDto == null)
            {
                // A null DTO is replaced by a default-constructed one, so the copies below do not
                // dereference null.
                licenseDto = new Scout.Plugins.Core.Licensing.ExtensionLicensePreviewDto();
            }

            LicenseId = licenseDto.LicenseId;
            CompanyId = licenseDto.CompanyId;
            BindingId = licenseDto.BindingId;

            Version = licenseDto.Version;

            LicenseStatus = new LicenseStatusViewModel(licenseDto.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(licenseDto.BindingStatus);

            ActivationDate = licenseDto.ActivationDate;
            ExpirationDate = licenseDto.ExpirationDate;

            // The max must be assigned before the count, because the UnitCount setter reads
            // UnitMaxCount to build the fraction text.
            UnitMaxCount = licenseDto.UnitMaxCount;
            // This assignment goes through the setter, which already sets UnitMaxToUsedFraction
            // and raises its notifications during construction.
            UnitCount = licenseDto.UnitCount;

            EmployeeMaxCount = licenseDto.EmployeeMaxCount;
            EmployeeCount = licenseDto.EmployeeCount;

            UnitMaxToUsedFraction = GetMaxToUsedFraction(UnitMaxCount, UnitCount);
            EmployeeMaxToUsedFraction = GetMaxToUsedFraction(EmployeeMaxCount, EmployeeCount);

            Extensions = GetExtensions(licenseDto.Extensions);

            // A preview can be bound only when at least one maximum is positive. The value is
            // computed once here.
            CanBeBound = IsLicensingUnits || IsLicensingEmployees;
        }

        public bool CanBeBound { get; private set; }

        public Guid LicenseId { get; private set; }

        public Guid CompanyId { get; private set; }

        public Guid BindingId { get; private set; }

        public int Version { get; private set; }

        public LicenseStatusViewModel LicenseStatus { get; private set; }

        public LicenseStatusViewModel BindingStatus { get; private set; }

        public DateTime ActivationDate { get; private set; }

        public DateTime ExpirationDate { get; private set; }

        public int UnitMaxCount { get; private set; }

        public int UnitCount
        {
            get { return _unitCount; }
            set
            {
                _unitCount = value;
                // The fraction text is rebuilt from the new count, and a change is raised for it.
                UnitMaxToUsedFraction = GetMaxToUsedFraction(UnitMaxCount, value);
                RaisePropertyChanged("UnitCount");
                RaisePropertyChanged("UnitMaxToUsedFraction");
                RaisePropertyChanged("IsLicensingUnits");
            }
        }
        public string UnitMaxToUsedFraction { get; private set; }

        public bool IsLicensingUnits
        {
            // A maximum of zero or below means units are not licensed.
            get { return UnitMaxCount > 0; }
        }

        public int EmployeeMaxCount { get; private set; }

        public int EmployeeCount
        {
            get { return _employeeCount; }
            set
            {
                _employeeCount = value;
                EmployeeMaxToUsedFraction = GetMaxToUsedFraction(EmployeeMaxCount, value);
                RaisePropertyChanged("EmployeeCount");
                RaisePropertyChanged("EmployeeMaxToUsedFraction");
                RaisePropertyChanged("IsLicensingEmployees");
            }
        }
        public string EmployeeMaxToUsedFraction { get; private set; }

        public bool IsLicensingEmployees
        {
            // A maximum of zero or below means employees are not licensed.
            get { return EmployeeMaxCount > 0; }
        }

        public string Extensions { get; private set; }

        /// <summary>
        /// A zero max yields the "---" placeholder instead of a fraction. Otherwise the used count
        /// comes first; for example, max 5 and used 2 give "2 из 5".
        /// </summary>
        private static string GetMaxToUsedFraction(int maxCount, int usedCount)
        {
            if (maxCount == 0)
            {
                return EmptyString;
            }

            return string.Format("{0} из {1}", usedCount, maxCount);
        }

        private string GetExtensions(IList<string> extensions)
        {
            // An empty list yields an empty string, which also keeps the last-element index below
            // from going out of range.
            if (extensions.Count == 0)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            // Each element except the last is followed by ", ", and the last is appended bare. So
            // ["A", "B", "C"] becomes "A, B, C", with no trailing separator.
            for (int i = 0; i < extensions.Count - 1; i++)
            {
                builder.AppendFormat("{0}, ", extensions[i]);
            }

            builder.Append(extensions[extensions.Count - 1]);

            return builder.ToString();
        }

        public LicenseViewModel License { get; set; }

        /// <summary>
        /// This placeholder is shown in place of a fraction when the matching maximum is zero.
        /// </summary>
        public const string EmptyString = "---";
    }
}
