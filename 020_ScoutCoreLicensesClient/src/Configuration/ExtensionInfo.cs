/*
 * Describes one extension by its id and name, with flags for whether it needs unit or employee
 * licensing.
 */
using System;

namespace Scout.CoreLicenses.Client.Configuration
{
    public class ExtensionInfo
    {
        public Guid ExtensionId { get; set; }
        public string ExtensionName { get; set; }

        public bool RequiresUnitLicensing { get; set; }
        public bool RequiresEmployeeLicensing { get; set; }
    }
}
