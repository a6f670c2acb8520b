/*
 * Wraps a terminal license preview DTO in a bindable view model for the licensing screens. Either
 * constructor copies the identifiers, the license and binding statuses, the dates and the terminal
 * counts, and replaces a null DTO with a default-constructed one. The two constructors differ only
 * in how Version, Extensions and ViewLicenseText are derived. The "used/max" fraction text tracks
 * TerminalCount through its setter, which raises change notifications through ViewModelBase, while
 * most other properties stay fixed after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Licensing;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    public class TerminalLicensePreviewViewModel : ViewModelBase, ILicensePreview
    {
        private string _AssignedCompanyText;
        private int _TerminalCount;

        public TerminalLicensePreviewViewModel(TerminalsLicensePreviewDto licenseDto)
        {
            // A null DTO falls back to a default instance, so the view model still builds with
            // default field values.
            if (licenseDto == null) licenseDto = new TerminalsLicensePreviewDto();
            LicenseId = licenseDto.LicenseId;
            CompanyId = licenseDto.CompanyId;
            BindingId = licenseDto.BindingId;
            Version = licenseDto.Version;

            LicenseStatus = new LicenseStatusViewModel(licenseDto.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(licenseDto.BindingStatus);
            ActivationDate = licenseDto.ActivationDate;
            ExpirationDate = licenseDto.ExpirationDate;
            TerminalMaxCount = licenseDto.TerminalMaxCount;
            TerminalCount = licenseDto.TerminalCount;
            TerminalMaxToUsedFraction = GetMaxToCountFraction(TerminalMaxCount, TerminalCount);
            Extensions = LicensesHelper.CreateExtensionsString(licenseDto.Extensions);
            // Both flags are false for this DTO type, unlike the basic-DTO constructor, which
            // passes true together with the DTO's IsUniversal flag.
            ViewLicenseText = LicensesHelper.CreateViewLicenseText(false, false);

            CanBeBound = true;
        }

        public TerminalLicensePreviewViewModel(BasicLicensePreviewDto licenseDto)
        {
            if (licenseDto == null) licenseDto = new BasicLicensePreviewDto();
            LicenseId = licenseDto.LicenseId;
            CompanyId = licenseDto.CompanyId;
            BindingId = licenseDto.BindingId;

            // BindingVersion arrives as a string; any value that int.TryParse rejects, for example
            // null or "abc", yields version 1, while "3" yields 3.
            Version = int.TryParse(licenseDto.BindingVersion, out var version1) ? version1 : 1;

            LicenseStatus = new LicenseStatusViewModel(licenseDto.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(licenseDto.BindingStatus);
            ActivationDate = licenseDto.ActivationDate;
            ExpirationDate = licenseDto.ExpirationDate;
            TerminalMaxCount = licenseDto.TerminalMaxCount;
            TerminalCount = licenseDto.TerminalCount;
            TerminalMaxToUsedFraction = GetMaxToCountFraction(TerminalMaxCount, TerminalCount);
            // Core licenses show a single shared resource name here instead of a list built from
            // the DTO's extensions.
            Extensions = Resources.TerminalLicensePreviewViewModel_UnifiedNameForCoreLicenses;
            ViewLicenseText = LicensesHelper.CreateViewLicenseText(true, licenseDto.IsUniversal);

            CanBeBound = true;
        }

        /// <summary>
        /// Both constructors set this to true, and the setter is private.
        /// </summary>
        public bool CanBeBound { get; private set; }
        public Guid LicenseId { get; private set; }
        public Guid CompanyId { get; private set; }
        public Guid BindingId { get; private set; }
        public int Version { get; private set; }
        public LicenseStatusViewModel LicenseStatus { get; private set; }
        public LicenseStatusViewModel BindingStatus { get; private set; }
        public DateTime ActivationDate { get; private set; }
        public DateTime ExpirationDate { get; private set; }
        public int TerminalMaxCount { get; private set; }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public string AssignedCompanyText
        {
            get => _AssignedCompanyText;
            set
            {
                _AssignedCompanyText = value;
                RaisePropertyChanged(nameof(AssignedCompanyText));
            }
        }

        /// <summary>
        /// Setting the count rebuilds the fraction text and notifies for both properties, so bound
        /// views refresh together; TerminalMaxCount has no notification, so the fraction only
        /// updates when this count changes.
        /// </summary>
        public int TerminalCount
        {
            get => _TerminalCount;
            set
            {
                _TerminalCount = value;
                TerminalMaxToUsedFraction = GetMaxToCountFraction(TerminalMaxCount, value);
                RaisePropertyChanged(nameof(TerminalCount));
                RaisePropertyChanged(nameof(TerminalMaxToUsedFraction));
            }
        }

        public string TerminalMaxToUsedFraction { get; private set; }
        public string Extensions { get; private set; }

        /// <summary>
        /// Puts the used count first, so max 10 and count 3 give "3/10".
        /// </summary>
        private string GetMaxToCountFraction(int max, int count)
        {
            return $"{count}/{max}";
        }

        /// <summary>
        /// Joins the items with ", ", giving "A, B, C" for ["A", "B", "C"] and an empty string for
        /// an empty list; a null list throws NullReferenceException when Count is read.
        /// </summary>
        private string GetListedString(IList<string> list)
        {
            if (list.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder strBld = new StringBuilder();
            for (int i = 0; i < list.Count - 1; i++)
            {
                strBld.AppendFormat("{0}, ", list[i]);
            }
            strBld.Append(list[list.Count - 1]);
            return strBld.ToString();
        }

        public string ViewLicenseText { get; private set; }
        /// <summary>
        /// A public setter that raises no change notification, so bindings will not see later
        /// reassignments.
        /// </summary>
        public LicenseViewModel License { get; set; }
    }
}
