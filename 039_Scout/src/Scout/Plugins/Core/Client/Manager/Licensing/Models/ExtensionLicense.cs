/*
 * Holds one extension license as values fixed once built: its identifiers, type and status GUIDs,
 * version, activation and expiration dates, unit and employee limits with their current counts,
 * and a list of extension names.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    using System;
    using System.Collections.Generic;


    public class ExtensionLicense
    {
        public readonly Guid LicenseId;
        public readonly Guid BindingId;
        public readonly Guid CompanyPortalId;

        public readonly Guid LicenseType;
        public readonly Guid LicenseStatus;
        public readonly Guid BindingStatus;

        public readonly int Version;

        public readonly DateTime ActivationDate;
        public readonly DateTime ExpirationDate;

        public readonly int UnitMaxCount;
        public readonly int UnitCount;

        public readonly int EmployeeMaxCount;
        public readonly int EmployeeCount;

        public readonly IReadOnlyList<string> Extensions;

        /// <summary>
        /// Copies each argument into its matching member without checks, so null lists, empty
        /// GUIDs, or a count above its maximum are kept unchanged. The extensions list is stored by
        /// reference, so later changes the caller makes to it show through here.
        /// </summary>
        public ExtensionLicense(
            Guid licenseId,
            Guid bindingId,
            Guid companyPotalId,
            int companyId,
            Guid licenseType,
            Guid licenseStatus,
            Guid bindingStatus,
            int version,
            DateTime activationDate,
            DateTime expirationDate,
            int unitMaxCount,
            int unitCount,
            int employeeMaxCount,
            int employeeCount,
            IReadOnlyList<string> extensions)
        {
            LicenseId = licenseId;
            BindingId = bindingId;
            CompanyPortalId = companyPotalId;

            CompanyId = companyId;

            LicenseType = licenseType;
            LicenseStatus = licenseStatus;
            BindingStatus = bindingStatus;
            Version = version;

            ActivationDate = activationDate;
            ExpirationDate = expirationDate;

            UnitMaxCount = unitMaxCount;
            EmployeeMaxCount = employeeMaxCount;

            Extensions = extensions;

            UnitCount = unitCount;
            EmployeeCount = employeeCount;
        }

        /// <summary>
        /// Unlike the readonly fields, CompanyId is an int property. Only the constructor calls its
        /// private setter, so outside code can read it but not change it.
        /// </summary>
        public int CompanyId { get; private set; }
    }
}
