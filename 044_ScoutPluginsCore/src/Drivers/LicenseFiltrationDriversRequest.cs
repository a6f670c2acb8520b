/*
 * Request for the drivers of one scope, filtered by license and optionally narrowed by extension
 * package ids and a license binding id. Both constructors leave ExtensionIds non-null, so readers
 * can iterate it without a null check unless the public setter later assigns null.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
    public class LicenseFiltrationDriversRequest
    {
        /// <summary>
        /// Short form: the filter is All, the extension list is empty, and LicenseBindingId is not
        /// set.
        /// </summary>
        public LicenseFiltrationDriversRequest(int scopeId)
        {
            this.ScopeId = scopeId;

            this.DriverLicenseFilter = DriverLicenseFilter.All;
            this.ExtensionIds = new Guid[0];
        }

        public LicenseFiltrationDriversRequest(
            int scopeId,
            DriverLicenseFilter licenseFilter,
            Guid[] extensionIds,
            Guid bindingId)
        {
            this.ScopeId = scopeId;
            this.DriverLicenseFilter = licenseFilter;
            // A null array is replaced by an empty one, so passing null gives ExtensionIds.Length
            // == 0.
            this.ExtensionIds = extensionIds ?? new Guid[0];
            this.LicenseBindingId = bindingId;
        }

        public int ScopeId { get; private set; }

        public DriverLicenseFilter DriverLicenseFilter { get; private set; }

        /// <summary>
        /// Если заполнено, то в выборке останутся только
        /// водители, владеющие хотя бы одним из пакетов расширения.
        /// </summary>
        public Guid LicenseBindingId { get; set; }

        /// <summary>
        /// Идентификаторы пакетов расширения
        /// </summary>
        public Guid[] ExtensionIds { get; set; }
    }
}
