/*
 * Holds a settable snapshot of one extension license and its binding, with identifiers, status
 * Guids, a version, dates, limits, counts and extension names.
 */
using System;

namespace Scout.Plugins.Core.Licensing
{
    public class ExtensionLicensePreviewDto
    {
        public Guid LicenseId { get; set; }
        public Guid BindingId { get; set; }
        public Guid CompanyId { get; set; }
        public Guid LicenseType { get; set; }
        public Guid LicenseStatus { get; set; }
        public Guid BindingStatus { get; set; }
        public Int32 Version { get; set; }
        public DateTime ActivationDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// Each maximum pairs with a count, and the class itself does not check that a count stays
        /// within its maximum.
        /// </summary>
        public Int32 UnitMaxCount { get; set; }
        public Int32 UnitCount { get; set; }
        public Int32 EmployeeMaxCount { get; set; }
        public Int32 EmployeeCount { get; set; }
        public String[] Extensions { get; set; }
    }
}
