using System;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Licensing
{
    /// <summary> Represents a repository of the licenses. </summary>
    public interface ILicensesRepository : IRepository
    {
        /// <summary>
        /// Company licenses come in two lookups: this one takes a numeric company identifier, the
        /// portal variant takes a GUID. Both return extension license previews.
        /// </summary>
        ExtensionLicensePreviewCollectionDto GetCompanyLicenses(ObjectIdRequest companyId);
        ExtensionLicensePreviewCollectionDto GetPortalCompanyLicenses(ObjectGuidRequest companyId);

        /// <summary>
        /// Marked obsolete with no message, so callers get a compiler warning only, not an error.
        /// </summary>
        [Obsolete()]
        BasicLicensePreviewCollectionDto GetBasicLicenses();
        TerminalsLicensePreviewCollectionDto GetTerminalLicenses();

        /// <summary> Gets the license. </summary>
        /// <param name='bindingId'> The binding identifier. </param>
        LicenseDto GetLicense(ObjectGuidRequest bindingId);

        /// <summary> Updates the license configuration. 
        ///  </summary>
        /// <param name="request"> The request. </param>
        LicensingOperationResponse UpdateLicenseBindingConfiguration(ConfigurationUpdatingRequest request);
        ObjectOperationResponse AssignScopesForLicense(GuidObjectScopesAssignment request);
        /// <summary>
        /// Reads scopes for one binding; the plural overload below takes several binding
        /// identifiers in one request.
        /// </summary>
        AssignedScopesResponse GetAssignedScopesForLicense(ObjectGuidRequest bindingId);
        AssignedScopesManyResponse GetAssignedScopesForLicenses(ObjectGuidsRequest bindingIds);
        /// <summary>
        /// Returns terminal license previews, like GetTerminalLicenses, but restricted to available
        /// ones.
        /// </summary>
        TerminalsLicensePreviewCollectionDto GetAvailableTerminalLicenses();
        LicensingOperationResponse AssignDevicesToLicense(LicenseTerminalsAssignment request);
    }
}
