/*
 * Holds one terminal license as readonly values set once in the constructor: identifiers, type and
 * status GUIDs, version, dates, the terminal limit, two flags, extension names and the bound
 * terminal devices.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    using System;
    using System.Collections.Generic;

    using Scout.Infrastructure.Devices;


    public class TerminalLicense
    {
        public readonly Guid LicenseId;
        public readonly Guid BindingId;
        public readonly Guid CompanyId;

        public readonly Guid LicenseType;
        public readonly Guid LicenseStatus;
        public readonly Guid BindingStatus;

        public readonly int Version;

        public readonly DateTime ActivationDate;
        public readonly DateTime ExpirationDate;

        public readonly int TerminalMaxCount;

        public readonly bool IsUniversal;
        public readonly bool IsBasic;

        public readonly IReadOnlyList<string> Extensions;
        /// <summary>
        /// Nothing here ties the length of Terminals to TerminalMaxCount, so a longer list is
        /// stored as given.
        /// </summary>
        public readonly IReadOnlyList<DeviceId> Terminals;

        /// <summary>
        /// Assigns each argument to the field of the same name without validation. Both lists are
        /// kept by reference, so the caller's later changes show through, and null stays null.
        /// </summary>
        public TerminalLicense(Guid licenseId,
            Guid bindingId,
            Guid companyId,
            Guid licenseType,
            Guid licenseStatus,
            Guid bindingStatus,
            int version,
            DateTime activationDate,
            DateTime expirationDate,
            int terminalMaxCount,
            bool isUniversal,
            bool isBasic,
            IReadOnlyList<string> extensions,
            IReadOnlyList<DeviceId> terminals)
        {
            LicenseId = licenseId;
            BindingId = bindingId;
            CompanyId = companyId;

            LicenseType = licenseType;
            LicenseStatus = licenseStatus;
            BindingStatus = bindingStatus;
            Version = version;

            ActivationDate = activationDate;
            ExpirationDate = expirationDate;

            TerminalMaxCount = terminalMaxCount;

            IsUniversal = isUniversal;
            Extensions = extensions;

            Terminals = terminals;
            IsBasic = isBasic;
        }
    }
}
