/*
 * Request for the units of one scope, filtered by license. The scope and filter are fixed at
 * construction; the binding id and extension ids stay settable.
 */
using System;

namespace Scout.Plugins.Core.Units
{
    public class LicenseFiltrationUnitsRequest
    {
        public int ScopeId { get; private set; }

        public UnitLicenseFilter UnitLicenseFilter { get; private set; }

        public Guid LicenseBindingId { get; set; }

        public Guid[] ExtensionIds { get; set; }

        /// <summary>
        /// Defaults to the All filter, an empty extension list and Guid.Empty for the binding id.
        /// </summary>
        public LicenseFiltrationUnitsRequest(int scopeId)
        {
            ScopeId = scopeId;
            UnitLicenseFilter = UnitLicenseFilter.All;
            ExtensionIds = new Guid[0];
        }

        public LicenseFiltrationUnitsRequest(int scopeId, UnitLicenseFilter licenseFilter, Guid[] extensionIds, Guid bindingId)
        {
            ScopeId = scopeId;
            UnitLicenseFilter = licenseFilter;
            // A null extensionIds becomes an empty array, so ExtensionIds starts non-null.
            ExtensionIds = extensionIds ?? new Guid[0];
            LicenseBindingId = bindingId;
        }
    }
}
