/*
 * Calls the licensing service over HTTP for ILicensesRepository. Each public method builds a
 * method URI from a constant name, passes at most one request object to the shared proxy, and
 * returns the response object the proxy produces. Reads that take no argument use Get, and every
 * call that takes an argument uses Post with that argument as the body. The constructor registers
 * a writer and reader for each request and response type used below. Any new DTO type used by a
 * new method needs a matching RegisterCustomSerialization call there.
 */
using System;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Licensing.Serialization;

namespace Scout.Plugins.Core.Licensing
{
    public class HttpLicensesRepository : ILicensesRepository, IRepository
    {
        /// <summary>
        /// Created once in the constructor and reused by every call, so its base URI, timeout and
        /// serializer registrations apply to all methods.
        /// </summary>
        private readonly ScoutHttpProxy httpProxy;

        /// <summary>
        /// Method names under V0/licenses/R/ (reads) and V0/licenses/W/ (writes), lower-case like
        /// the neighbouring billing repository's.
        /// </summary>
        private static class ReadMethods
        {
            public const string LicensesOfCompany = "licensesofcompany";
            public const string LicensesOfCompanyPortal = "licensesofcompanyportal";
            public const string BasicLicenses = "basiclicenses";
            public const string TerminalLicenses = "terminallicenses";
            public const string AvailableTerminalLicenses = "availableterminallicenses";
            public const string License = "license";
            public const string AssignedScopesForLicense = "assignedscopesforlicense";
            public const string AssignedScopesForLicenses = "assignedscopesforlicenses";
        }

        /// <summary>
        /// Method names sent through CreateWriteOnlyMethodUri. Keep write names here and read names
        /// in ReadMethods so each one goes through the matching URI helper.
        /// </summary>
        private static class WriteMethods
        {
            public const string UpdateLicenseBinding = "updatelicensebinding";
            public const string AssignScopesForLicense = "assignscopesforlicense";
            public const string AssignDevicesToLicense = "assigndevicestolicense";
        }

        public HttpLicensesRepository(ScoutHttpConnection connection)
        {
            // The five-minute timeout gives slow licensing calls time to finish. Each public
            // method returns only when the proxy call does, so a caller can be held that long.
            httpProxy = new ScoutHttpProxy(connection, Plugins.Core.ScoutHttpUriHelper.CreateBaseServiceUri(Plugins.Core.ScoutHttpUriHelper.LicensesBase), false)
                            {
                                Timeout = TimeSpan.FromMinutes(5)
                            };

            // One writer and one reader instance are shared by all eleven licensing types
            // registered below.
            var licenseWriter = new LicenseWriter();
            var licenseReader = new LicenseReader();
            httpProxy.RegisterCustomSerialization<LicenseDto>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<BasicLicensePreviewDto>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<BasicLicensePreviewCollectionDto>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<ExtensionLicensePreviewDto>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<ExtensionLicensePreviewCollectionDto>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<TerminalsLicensePreviewDto>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<TerminalsLicensePreviewCollectionDto>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<ConfigurationUpdatingRequest>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<LicensingOperationResponse>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<GuidObjectScopesAssignment>(licenseWriter, licenseReader);
            httpProxy.RegisterCustomSerialization<LicenseTerminalsAssignment>(licenseWriter, licenseReader);

            // These cover the id requests sent by the read methods and the ObjectOperationResponse
            // returned by AssignScopesForLicense.
            var objectOperationsReader = new ObjectOperationsReader();
            var objectOperationsWriter = new ObjectOperationsWriter();
            httpProxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);
            httpProxy.RegisterCustomSerialization<ObjectGuidRequest>(objectOperationsWriter, objectOperationsReader);
            httpProxy.RegisterCustomSerialization<ObjectGuidsRequest>(objectOperationsWriter, objectOperationsReader);
            httpProxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);

            // Scope types are registered only as responses. The scope lookups send
            // ObjectGuidRequest or ObjectGuidsRequest, which are registered above.
            var scopesWriter = new ScopesWriter();
            var scopesReader = new ScopesReader();
            httpProxy.RegisterCustomSerialization<AssignedScopesResponse>(scopesWriter, scopesReader);
            httpProxy.RegisterCustomSerialization<AssignedScopesManyResponse>(scopesWriter, scopesReader);
        }

        /// <summary>
        /// The company is given as an ObjectIdRequest here, whereas GetPortalCompanyLicenses takes
        /// an ObjectGuidRequest. Both return the same extension preview collection type.
        /// </summary>
        public ExtensionLicensePreviewCollectionDto GetCompanyLicenses(ObjectIdRequest companyId)
        {
            return httpProxy.Post<ObjectIdRequest, ExtensionLicensePreviewCollectionDto>(
                companyId,
                Plugins.Core.ScoutHttpUriHelper.CreateReadOnlyMethodUri(ReadMethods.LicensesOfCompany));
        }

        public ExtensionLicensePreviewCollectionDto GetPortalCompanyLicenses(ObjectGuidRequest companyId)
        {
            return httpProxy.Post<ObjectGuidRequest, ExtensionLicensePreviewCollectionDto>(
                companyId,
                Plugins.Core.ScoutHttpUriHelper.CreateReadOnlyMethodUri(ReadMethods.LicensesOfCompanyPortal));
        }

        /// <summary>
        /// Takes no input, so it uses Get rather than Post.
        /// </summary>
        public BasicLicensePreviewCollectionDto GetBasicLicenses()
        {
            return httpProxy.Get<BasicLicensePreviewCollectionDto>(
                Plugins.Core.ScoutHttpUriHelper.CreateReadOnlyMethodUri(ReadMethods.BasicLicenses));
        }

        /// <summary>
        /// GetAvailableTerminalLicenses returns the same collection type from a different method
        /// name. The two differ only in the URI they call.
        /// </summary>
        public TerminalsLicensePreviewCollectionDto GetTerminalLicenses()
        {
            return httpProxy.Get<TerminalsLicensePreviewCollectionDto>(
                Plugins.Core.ScoutHttpUriHelper.CreateReadOnlyMethodUri(ReadMethods.TerminalLicenses));
        }

        /// <summary>
        /// Returns the full LicenseDto, with both configurations and their signatures, rather than
        /// a preview.
        /// </summary>
        public LicenseDto GetLicense(ObjectGuidRequest bindingId)
        {
            return httpProxy.Post<ObjectGuidRequest, LicenseDto>(
                bindingId,
                Plugins.Core.ScoutHttpUriHelper.CreateReadOnlyMethodUri(ReadMethods.License));
        }

        /// <summary>
        /// Returns a LicensingOperationResponse, as AssignDevicesToLicense does.
        /// AssignScopesForLicense returns an ObjectOperationResponse instead, so callers check
        /// write results through different types.
        /// </summary>
        public LicensingOperationResponse UpdateLicenseBindingConfiguration(ConfigurationUpdatingRequest request)
        {
            return httpProxy.Post<ConfigurationUpdatingRequest, LicensingOperationResponse>(
                request,
                Plugins.Core.ScoutHttpUriHelper.CreateWriteOnlyMethodUri(WriteMethods.UpdateLicenseBinding));
        }

        public ObjectOperationResponse AssignScopesForLicense(GuidObjectScopesAssignment request)
        {
            return httpProxy.Post<GuidObjectScopesAssignment, ObjectOperationResponse>(
                request,
                Plugins.Core.ScoutHttpUriHelper.CreateWriteOnlyMethodUri(WriteMethods.AssignScopesForLicense));
        }

        /// <summary>
        /// Single-binding form of GetAssignedScopesForLicenses. The many form takes an
        /// ObjectGuidsRequest and answers with AssignedScopesManyResponse in one round trip.
        /// </summary>
        public AssignedScopesResponse GetAssignedScopesForLicense(ObjectGuidRequest bindingId)
        {
            return httpProxy.Post<ObjectGuidRequest, AssignedScopesResponse>(
                bindingId,
                Plugins.Core.ScoutHttpUriHelper.CreateReadOnlyMethodUri(ReadMethods.AssignedScopesForLicense));
        }

        public AssignedScopesManyResponse GetAssignedScopesForLicenses(ObjectGuidsRequest bindingIds)
        {
            return httpProxy.Post<ObjectGuidsRequest, AssignedScopesManyResponse>(
                bindingIds,
                Plugins.Core.ScoutHttpUriHelper.CreateReadOnlyMethodUri(ReadMethods.AssignedScopesForLicenses));
        }

        public TerminalsLicensePreviewCollectionDto GetAvailableTerminalLicenses()
        {
            return httpProxy.Get<TerminalsLicensePreviewCollectionDto>(
                Plugins.Core.ScoutHttpUriHelper.CreateReadOnlyMethodUri(ReadMethods.AvailableTerminalLicenses));
        }

        /// <summary>
        /// Sends a LicenseTerminalsAssignment to the write method. The constant is named for
        /// devices while the request type is named for terminals.
        /// </summary>
        public LicensingOperationResponse AssignDevicesToLicense(LicenseTerminalsAssignment request)
        {
            return httpProxy.Post<LicenseTerminalsAssignment, LicensingOperationResponse>(
                request,
                Plugins.Core.ScoutHttpUriHelper.CreateWriteOnlyMethodUri(WriteMethods.AssignDevicesToLicense));
        }
    }
}
