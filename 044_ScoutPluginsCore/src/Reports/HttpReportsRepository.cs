/*
 * Sends report requests over HTTP to two service roots: one proxy handles building, fetching,
 * cancelling, templates and server configuration, and the other handles scheduled report tasks.
 * The constructor registers a writer/reader pair for each DTO type on each proxy. A type can only
 * travel through a proxy it was registered on. Each public method is a single proxy call, and the
 * endpoint is chosen by the HTTP verb, the kind of method URI (read-only, annex or write-only) and
 * a relative path. V1 and V2 scheduling calls sit side by side on the tasks proxy and differ only
 * in their DTO types and the "v2" path segments.
 */
using System;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Scheduling.Serialization;
using Scout.Plugins.Core.Reports.Serialization.V0;

namespace Scout.Plugins.Core.Reports
{
    [Obsolete]
    public class HttpReportsRepository : IReportsRepository
    {
        /// <summary>
        /// Rooted at the reports base URI; carries the report DTOs plus the object operation types
        /// used for cancel replies.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;
        /// <summary>
        /// Rooted at the report tasks base URI; no report DTOs are registered here, so only object
        /// operation and scheduling types can pass through it.
        /// </summary>
        private readonly ScoutHttpProxy _reportTasksProxy;

        public HttpReportsRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ReportsBase),false);

            // One writer and one reader instance serve every report type registered below.
            var reportWriter = new ReportWriter();
            var reportReader = new ReportReader(false);

            var schedulingReader = new ReportSchedulingReader();
            var schedulingWriter = new ReportSchedulingWriter();

            // Object operation serializers are shared by both proxies.
            var objectOperationsWriter = new ObjectOperationsWriter();
            var objectOperationsReader = new ObjectOperationsReader();

            _proxy.RegisterCustomSerialization<ReportRequest>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportResponse>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportDataRequest>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportDataResponse>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportCancellationRequest>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportRenderTemplate>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ReportServerConfigurationDto>(reportWriter, reportReader);
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdsRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectGuidRequest>(objectOperationsWriter, objectOperationsReader);

            // Registration is per proxy, so the object operation types are registered again here
            // for DeleteReportTasks and the create/update replies.
            _reportTasksProxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ReportTasksBase),false);
            _reportTasksProxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
            _reportTasksProxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
            _reportTasksProxy.RegisterCustomSerialization<ObjectIdsRequest>(objectOperationsWriter, objectOperationsReader);
            _reportTasksProxy.RegisterCustomSerialization<ObjectGuidRequest>(objectOperationsWriter, objectOperationsReader);
            
            _reportTasksProxy.RegisterCustomSerialization<ScheduledReportCreateTaskRequest>(schedulingWriter, schedulingReader);
            _reportTasksProxy.RegisterCustomSerialization<ScheduledReportUpdateTaskRequest>(schedulingWriter, schedulingReader);
            _reportTasksProxy.RegisterCustomSerialization<ScheduledReportTaskDtoCollection>(schedulingWriter, schedulingReader);
            
            // V2 types need their own registrations; the V2 methods below fail to serialize
            // without them.
            _reportTasksProxy.RegisterCustomSerialization<ScheduledReportCreateTaskRequestV2>(schedulingWriter, schedulingReader);
            _reportTasksProxy.RegisterCustomSerialization<ScheduledReportUpdateTaskRequestV2>(schedulingWriter, schedulingReader);
            _reportTasksProxy.RegisterCustomSerialization<ScheduledReportTaskDtoCollectionV2>(schedulingWriter, schedulingReader);
        }
        
        public ReportDataResponse GetReport(ReportDataRequest request)
        {
            // POST to the read-only root, with the report id in the body, returns the current
            // status and, once ready, the report.
            return _proxy.Post<ReportDataRequest, ReportDataResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri(@"/"));
        }

        public ReportRenderTemplate GetRenderTemplate(ObjectGuidRequest reportTypeId)
        {
            // The report type id travels in the body; the reply is the raw template bytes.
            return _proxy.Post<ObjectGuidRequest, ReportRenderTemplate>(reportTypeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri(@"template"));
        }

        public ReportResponse StartReport(ReportRequest request)
        {
            // PUT on the annex root starts a report; CancelReport uses DELETE on that same root,
            // so the verb alone separates the two.
            return _proxy.Put<ReportRequest, ReportResponse>(request,ScoutHttpUriHelper.CreateAnnexMethodUri(@"/"));
        }

        public ObjectOperationResponse CancelReport(ReportCancellationRequest request)
        {
            return _proxy.Delete<ReportCancellationRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateAnnexMethodUri(@"/"));
        }


        public ReportServerConfigurationDto GetServerConfiguration()
        {
            return
                _proxy.Get<ReportServerConfigurationDto>(ScoutHttpUriHelper.CreateReadOnlyMethodUri(@"config"));
        }

        public ObjectOperationResponse DeleteReportTasks(ObjectIdsRequest reportTaskIds)
        {
            // The ids to delete go in the body of a DELETE to the write-only root of the tasks
            // service.
            return _reportTasksProxy.Delete<ObjectIdsRequest, ObjectOperationResponse>(reportTaskIds, ScoutHttpUriHelper.CreateWriteOnlyMethodUri(""));
        }

        public ScheduledReportTaskDtoCollection GetScheduledReportTasks()
        {
            // An empty path returns the V1 collection; GetScheduledReportTasksV2 reads the "v2"
            // path instead.
            return _reportTasksProxy.Get<ScheduledReportTaskDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri(""));
        }

        public ObjectIdResponse CreateScheduledReportTask(ScheduledReportCreateTaskRequest request)
        {
            // Create and update are both POSTs to the write-only URI and differ only by the
            // "create" or "update" path, with "/v2" added for the V2 forms.
            return _reportTasksProxy.Post<ScheduledReportCreateTaskRequest,ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("create"));
        }

        public ObjectOperationResponse UpdateScheduledReportTask(ScheduledReportUpdateTaskRequest request)
        {
            return _reportTasksProxy.Post<ScheduledReportUpdateTaskRequest, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("update"));
        }

        public ScheduledReportTaskDtoCollectionV2 GetScheduledReportTasksV2()
        {
            return _reportTasksProxy.Get<ScheduledReportTaskDtoCollectionV2>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("v2"));
        }

        public ObjectIdResponse CreateScheduledReportTaskV2(ScheduledReportCreateTaskRequestV2 request)
        {
            return _reportTasksProxy.Post<ScheduledReportCreateTaskRequestV2, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("create/v2"));
        }

        public ObjectOperationResponse UpdateScheduledReportTaskV2(ScheduledReportUpdateTaskRequestV2 request)
        {
            return _reportTasksProxy.Post<ScheduledReportUpdateTaskRequestV2, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("update/v2"));
        }
    }

}
