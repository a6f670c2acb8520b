/*
 * Gives typed access to the reports service: starting and cancelling reports, reading their
 * status, data and rendered output, and managing report templates and their scope assignments. The
 * constructor registers readers and writers on the shared proxy, and every method relies on those
 * registrations. Report types use the report pair, object operation types use the ObjectOperations
 * pair, templates use the V2 template pair and scope assignments use the scopes pair. Each method
 * is a single proxy call. Most reads are POSTs whose body holds ids, and GET is used only where no
 * input is needed.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Serialization.V2;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Templates;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Client for starting, cancelling and reading reports and for the report templates; all calls
    /// share one proxy on the reports base with service version "1".
    /// </summary>
    public class HttpReportsClientRepository : IReportsClientRepository, IReportTemplatesRepository
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so all registrations made there
        /// apply to every later call.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        public HttpReportsClientRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ReportsBase, "1"), false);

            var reportWriter = new ReportWriter();
            var reportReader = new ReportReader();
            var opWriter = new ObjectOperationsWriter();
            var opReader = new ObjectOperationsReader();

            // A type that a method below sends or returns must be registered here; the proxy has
            // no pair for a type that is missing from this list.
            _proxy.RegisterCustomSerialization<ReportRequest>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportResponse>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportCancellationRequest>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportCancellationRequest2>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportStatusResponse>(reportReader, reportWriter);
            _proxy.RegisterCustomSerialization<ReportStatusCollectionResponse>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportDataDto>(reportReader, reportWriter);
            _proxy.RegisterCustomSerialization<ReportRenderTemplate>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportServerConfigurationDto>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportRenderResponse>(reportReader, reportWriter);
            _proxy.RegisterCustomSerialization<ReportInfoCollectionResponse>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportSettingsTemplateDto>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportSettingsTemplateRequest>(reportWriter, reportReader);

            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(opReader, opWriter);
            _proxy.RegisterCustomSerialization<ObjectGuidRequest>(opReader, opWriter);
            _proxy.RegisterCustomSerialization<ObjectGuidsRequest>(opReader, opWriter);
            _proxy.RegisterCustomSerialization<ObjectIdRequest>(opReader, opWriter);
            _proxy.RegisterCustomSerialization<ObjectIdsRequest>(opReader, opWriter);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(opReader, opWriter);
            _proxy.RegisterCustomSerialization<ObjectIdsResponse>(opReader, opWriter);

            // Templates travel in the V2 template format, as the server's templates handler reads them.
            var templateWriter = new ReportTemplateWriter();
            var templateReader = new ReportTemplateReader();
            _proxy.RegisterCustomSerialization<ReportTemplateDto>(templateWriter, templateReader);
            _proxy.RegisterCustomSerialization<ReportTemplateDtoCollection>(templateWriter, templateReader);
            // Scope assignments get their own scopes writer and reader, separate from the template
            // pair above.
            _proxy.RegisterCustomSerialization<ObjectScopesAssignment>(new ScopesWriter(), new ScopesReader());
        }

        #region Report Methods

        /// <summary>
        /// Starting and cancelling use annex method URIs. The status, data and template calls use
        /// read-only URIs instead.
        /// </summary>
        public ReportResponse StartReport(ReportRequest startRequest)
        {
            return _proxy.Post<ReportRequest, ReportResponse>(startRequest, ScoutHttpUriHelper.CreateAnnexMethodUri("start"));
        }

        /// <summary>
        /// Sends only the report's Guid to "cancel". CancelReport2 sends both the report id and the
        /// report type id to "cancel2".
        /// </summary>
        public ObjectOperationResponse CancelReport(ObjectGuidRequest reportId)
        {
            return _proxy.Post<ObjectGuidRequest, ObjectOperationResponse>(reportId, ScoutHttpUriHelper.CreateAnnexMethodUri("cancel"));
        }

        public ObjectOperationResponse CancelReport2(ReportCancellationRequest2 cancellationRequest)
        {
            return _proxy.Post<ReportCancellationRequest2, ObjectOperationResponse>(cancellationRequest, ScoutHttpUriHelper.CreateAnnexMethodUri("cancel2"));
        }

        /// <summary>
        /// Reads that need a report id are sent as POST with the Guid in the body, not as GET with
        /// a query.
        /// </summary>
        public ReportRenderResponse GetRenderedReport(ObjectGuidRequest reportId)
        {
            return _proxy.Post<ObjectGuidRequest, ReportRenderResponse>(reportId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("render"));
        }

        public ReportStatusResponse GetReportStatus(ObjectGuidRequest reportId)
        {
            return _proxy.Post<ObjectGuidRequest, ReportStatusResponse>(reportId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("status"));
        }

        /// <summary>
        /// Batch form of GetReportStatus: it posts a list of Guids to "statuses" and gets back one
        /// collection response.
        /// </summary>
        public ReportStatusCollectionResponse GetReportsStatuses(ObjectGuidsRequest reportsIds)
        {
            return _proxy.Post<ObjectGuidsRequest, ReportStatusCollectionResponse>(reportsIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("statuses"));
        }

        public ReportDataDto GetReportData(ObjectGuidRequest reportId)
        {
            return _proxy.Post<ObjectGuidRequest, ReportDataDto>(reportId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("data"));
        }

        /// <summary>
        /// Takes a report type id, not a report instance id. GetCustomReportTemplate takes the same
        /// kind of id and reads "template/custom" instead.
        /// </summary>
        public ReportRenderTemplate GetRenderTemplate(ObjectGuidRequest reportTypeId)
        {
            return _proxy.Post<ObjectGuidRequest, ReportRenderTemplate>(reportTypeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("template"));
        }

        /// <summary>
        /// This call and GetAvailableReports are the only report reads without a request body, so
        /// they are sent as GET.
        /// </summary>
        public ReportServerConfigurationDto GetServerConfiguration()
        {
            return _proxy.Get<ReportServerConfigurationDto>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("config"));
        }

        public ReportInfoCollectionResponse GetAvailableReports()
        {
            return _proxy.Get<ReportInfoCollectionResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("available"));
        }

        public ReportSettingsTemplateDto GetSettingsTemplate(ReportSettingsTemplateRequest request)
        {
            return _proxy.Post<ReportSettingsTemplateRequest, ReportSettingsTemplateDto>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("settings"));
        }
        #endregion

        #region Report Template Methods

        // Templates: reads under "templates" on R, writes on W with PUT/POST/DELETE.
        public ObjectIdsResponse GetScopeIdsByReportTemplateId(ObjectIdRequest reportTemplateId)
        {
            // Takes a template's int id and returns an id list from "templates/scopes".
            return _proxy.Post<ObjectIdRequest, ObjectIdsResponse>(reportTemplateId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("templates/scopes"));
        }

        /// <summary>
        /// GET on "templates" and GET on "templates/all" are separate endpoints. The server decides
        /// which templates each one returns.
        /// </summary>
        public ReportTemplateDtoCollection GetReportTemplates()
        {
            return _proxy.Get<ReportTemplateDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("templates"));
        }

        public ReportTemplateDtoCollection GetAllReportTemplates()
        {
            return _proxy.Get<ReportTemplateDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("templates/all"));
        }

        /// <summary>
        /// The GetReportTemplates overloads differ by argument. The no-argument form issues a GET
        /// on "templates". Int ids are posted to "templates/ids". Guid report type ids are posted
        /// to "templates/types".
        /// </summary>
        public ReportTemplateDtoCollection GetReportTemplates(ObjectIdsRequest request)
        {
            return _proxy.Post<ObjectIdsRequest, ReportTemplateDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("templates/ids"));
        }

        /// <summary>
        /// Takes a single int id and posts it to "templates/scope". GetReportTemplatesForPosition
        /// does the same with "templates/position".
        /// </summary>
        public ReportTemplateDtoCollection GetReportTemplatesForScope(ObjectIdRequest request)
        {
            return _proxy.Post<ObjectIdRequest, ReportTemplateDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("templates/scope"));
        }

        public ReportTemplateDtoCollection GetReportTemplatesForPosition(ObjectIdRequest request)
        {
            return _proxy.Post<ObjectIdRequest, ReportTemplateDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("templates/position"));
        }

        /// <summary>
        /// The Guids are report type ids (a template's own id is an int).
        /// </summary>
        public ReportTemplateDtoCollection GetReportTemplates(ObjectGuidsRequest request)
        {
            return _proxy.Post<ObjectGuidsRequest, ReportTemplateDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("templates/types"));
        }

        public ReportRenderTemplate GetCustomReportTemplate(ObjectGuidRequest reportTypeId)
        {
            return _proxy.Post<ObjectGuidRequest, ReportRenderTemplate>(reportTypeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("template/custom"));
        }

        /// <summary>
        /// Create, update and delete all target the same write-only "templates" URI, and only the
        /// verb tells them apart. PUT creates and returns the new id, POST updates, and DELETE
        /// removes by id.
        /// </summary>
        public ObjectIdResponse CreateReportTemplate(ReportTemplateDto request)
        {
            return _proxy.Put<ReportTemplateDto, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("templates"));
        }

        public ObjectOperationResponse UpdateReportTemplate(ReportTemplateDto request)
        {
            return _proxy.Post<ReportTemplateDto, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("templates"));
        }

        public ObjectOperationResponse DeleteReportTemplate(ObjectIdRequest request)
        {
            return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("templates"));
        }

        /// <summary>
        /// Posts the scope assignment for a template to "templates/assignment" and returns only an
        /// operation result.
        /// </summary>
        public ObjectOperationResponse AssignReportTemplateScopes(ObjectScopesAssignment request)
        {
            return _proxy.Post<ObjectScopesAssignment, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("templates/assignment"));
        }
        #endregion
    }
}
