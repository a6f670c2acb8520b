/*
 * Holds a settable snapshot of one terminal license and its binding: identifiers, status Guids, a
 * version, dates, a terminal limit and count, and extension names.
 */
using System;

namespace Scout.Plugins.Core.Licensing
{
    public class TerminalsLicensePreviewDto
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
        /// The limit and count are plain integers, and nothing here checks one against the other.
        /// </summary>
        public Int32 TerminalMaxCount { get; set; }
        public Int32 TerminalCount { get; set; }
        public String[] Extensions { get; set; }
    }
}
