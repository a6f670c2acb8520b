using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Serialization.V2;

namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Contains methods to work with server report.
    /// </summary>
    public class HttpReportsClientRepository : IReportsClientRepository
    {
        /// <summary>
        /// Bound to the reports base URI with "1" as its version. Each method adds only its own
        /// method path.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        /// <summary>
        /// Initializes a new instance of the HttpReportsClientRepository class.
        /// </summary>
        /// <param name="connection">HTTP connection.</param>
        public HttpReportsClientRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ReportsBase, "1"));

            // Report types use the serializers from Serialization.V2. Object-operation types use
            // the shared reader and writer below.
            var reportWriter = new ReportWriter();
            var reportReader = new ReportReader();

            var writer = new ObjectOperationsWriter();
            var reader = new ObjectOperationsReader();

            // Each type that the methods below send or receive is registered, including
            // ReportServerConfigurationDto for the config call.
            _proxy.RegisterCustomSerialization<ReportRequest>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportResponse>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportStatusResponse>(reportReader, reportWriter);
            _proxy.RegisterCustomSerialization<ReportStatusCollectionResponse>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportDataDto>(reportReader, reportWriter);
            _proxy.RegisterCustomSerialization<ReportRenderTemplate>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportServerConfigurationDto>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportRenderResponse>(reportReader, reportWriter);
            _proxy.RegisterCustomSerialization<ReportCancellationRequest2>(reportWriter, reportReader);

            // ObjectGuidRequest carries a single report or report type id. ObjectGuidsRequest
            // carries several ids for the batch status call.
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(reader, writer);
            _proxy.RegisterCustomSerialization<ObjectGuidRequest>(reader, writer);
            _proxy.RegisterCustomSerialization<ObjectGuidsRequest>(reader, writer);
        }

        /// <summary>
        /// Starts report generation in the background by specified report database identifiers.
        /// </summary>
        /// <param name="startRequest">A <see cref="ReportRequest"/>.</param>
        /// <returns>A <see cref="ReportResponse"/>.</returns>
        public ReportResponse StartReport(ReportRequest startRequest)
        {
            // The result is a ReportResponse, not the report content. Content is fetched later by
            // id through the data or render calls.
            return _proxy.Post<ReportRequest, ReportResponse>(startRequest, ScoutHttpUriHelper.CreateAnnexMethodUri("start"));
        }

        /// <summary>
        /// Cancels report generation in the background by specified report identifier.
        /// </summary>
        /// <param name="reportId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ObjectOperationResponse"/>.</returns>
        public ObjectOperationResponse CancelReport(ObjectGuidRequest reportId)
        {
            // Start and cancel use annex method paths, while the queries below use read-only
            // method paths.
            return _proxy.Post<ObjectGuidRequest, ObjectOperationResponse>(reportId, ScoutHttpUriHelper.CreateAnnexMethodUri("cancel"));
        }

        public ObjectOperationResponse CancelReport2(ReportCancellationRequest2 cancellationRequest)
        {
            return _proxy.Post<ReportCancellationRequest2, ObjectOperationResponse>(cancellationRequest, ScoutHttpUriHelper.CreateAnnexMethodUri("cancel2"));
        }

        public ReportResponse StartReportParallel(ReportRequest startRequest)
        {
            return _proxy.Post<ReportRequest, ReportResponse>(startRequest, ScoutHttpUriHelper.CreateAnnexMethodUri("startparallel"));
        }

        /// <summary>
        /// Gets rendered report by identifier.
        /// </summary>
        /// <param name="reportId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ReportRenderResponse"/>.</returns>
        public ReportRenderResponse GetRenderedReport(ObjectGuidRequest reportId)
        {
            // These read-only queries still use POST so the id can be sent in the request body.
            return _proxy.Post<ObjectGuidRequest, ReportRenderResponse>(reportId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("render"));
        }

        /// <summary>
        /// Gets the status of report by identifier.
        /// </summary>
        /// <param name="reportId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ReportStatusResponse"/>.</returns>
        public ReportStatusResponse GetReportStatus(ObjectGuidRequest reportId)
        {
            return _proxy.Post<ObjectGuidRequest, ReportStatusResponse>(reportId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("status"));
        }

        /// <summary>
        /// Gets the statuses of report by identifiers.
        /// </summary>
        /// <param name="reportsIds">A <see cref="ObjectGuidsRequest"/>.</param>
        /// <returns>A <see cref="ReportStatusCollectionResponse"/>.</returns>
        public ReportStatusCollectionResponse GetReportsStatuses(ObjectGuidsRequest reportsIds)
        {
            // Batch form of GetReportStatus: one request carries several report ids.
            return _proxy.Post<ObjectGuidsRequest, ReportStatusCollectionResponse>(reportsIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("statuses"));
        }

        /// <summary>
        /// Gets report data.
        /// </summary>
        /// <param name="reportId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ReportDataDto"/>.</returns>
        public ReportDataDto GetReportData(ObjectGuidRequest reportId) 
        {
            return _proxy.Post<ObjectGuidRequest, ReportDataDto>(reportId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("data"));
        }

        /// <summary>
        /// Gets the render template of report.
        /// </summary>
        /// <param name="reportTypeId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ReportRenderTemplate"/>.</returns>
        public ReportRenderTemplate GetRenderTemplate(ObjectGuidRequest reportTypeId)
        {
            // Takes a report type id, not the id of a generated report.
            return _proxy.Post<ObjectGuidRequest, ReportRenderTemplate>(reportTypeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("template"));
        }

        /// <summary>
        /// Gets the client report server configuration.
        /// </summary>
        /// <returns>A <see cref="ReportServerConfigurationDto"/>.</returns>
        public ReportServerConfigurationDto GetServerConfiguration()
        {
            // The only query here without an argument, and the only one sent as GET.
            return _proxy.Get<ReportServerConfigurationDto>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("config"));           
        }
    }
}
