/*
 * Manages scheduled report tasks on the report tasks service at service version "3": it lists,
 * creates, updates and deletes them through one shared HTTP proxy. The constructor builds the
 * proxy and registers a writer and reader for each request and response type before any method can
 * run. Object operation types use the ObjectOperations pair and task types use the scheduling
 * pair. Each method then only picks an HTTP verb and a read-only or write-only method URI under
 * "v3".
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Scheduling.Serialization;

namespace Scout.Plugins.Core.Reports
{
    public class HttpReportSchedulingClientRepository : IReportSchedulerClientRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpReportSchedulingClientRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ReportTasksBase, "3"), false);

            var reportSchedulingReader = new ReportSchedulingReader();
            var reportSchedulingWriter = new ReportSchedulingWriter();
            var opWriter = new ObjectOperationsWriter();
            var opReader = new ObjectOperationsReader();

            // The proxy must have a writer and reader for a type before it sends or receives that
            // type, so these registrations must stay in the constructor, ahead of any call.
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(opWriter, opReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(opWriter, opReader);
            _proxy.RegisterCustomSerialization<ObjectIdsRequest>(opWriter, opReader);
            _proxy.RegisterCustomSerialization<ObjectGuidRequest>(opWriter, opReader);

            _proxy.RegisterCustomSerialization<ScheduledReportCreateTaskRequest>(reportSchedulingWriter, reportSchedulingReader);
            _proxy.RegisterCustomSerialization<ScheduledReportUpdateTaskRequest>(reportSchedulingWriter, reportSchedulingReader);
            _proxy.RegisterCustomSerialization<ScheduledReportTaskDtoCollection>(reportSchedulingWriter, reportSchedulingReader);

            _proxy.RegisterCustomSerialization<ScheduledReportCreateTaskRequestV2>(reportSchedulingWriter, reportSchedulingReader);
            _proxy.RegisterCustomSerialization<ScheduledReportUpdateTaskRequestV2>(reportSchedulingWriter, reportSchedulingReader);
            _proxy.RegisterCustomSerialization<ScheduledReportTaskDtoCollectionV2>(reportSchedulingWriter, reportSchedulingReader);
            _proxy.RegisterCustomSerialization<ScheduledReportTaskDtoCollectionV2>(reportSchedulingWriter, reportSchedulingReader);
        }

        #region Report Task Methods

        /// <summary>
        /// The id list goes in the body of a DELETE on the write-only "v3" URI.
        /// GetScheduledReportTasks uses the same "v3" path with GET on the read-only URI.
        /// </summary>
        public ObjectOperationResponse DeleteReportTasks(ObjectIdsRequest reportTaskIds)
        {
            return _proxy.Delete<ObjectIdsRequest, ObjectOperationResponse>(reportTaskIds, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("v3"));
        }

        public ScheduledReportTaskDtoCollectionV2 GetScheduledReportTasks()
        {
            return _proxy.Get<ScheduledReportTaskDtoCollectionV2>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("v3"));
        }

        public ObjectIdResponse CreateScheduledReportTask(ScheduledReportCreateTaskRequestV2 request)
        {
            return _proxy.Post<ScheduledReportCreateTaskRequestV2, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("create/v3"));
        }

        /// <summary>
        /// Takes the same request and returns the same response as CreateScheduledReportTask; only
        /// the path differs, "create/v3/virtual" instead of "create/v3".
        /// </summary>
        public ObjectIdResponse CreateVirtualScheduledReportTask(ScheduledReportCreateTaskRequestV2 request)
        {
            return _proxy.Post<ScheduledReportCreateTaskRequestV2, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("create/v3/virtual"));
        }

        /// <summary>
        /// Updates are sent as POST and return an operation result rather than a new id.
        /// </summary>
        public ObjectOperationResponse UpdateScheduledReportTask(ScheduledReportUpdateTaskRequestV2 request)
        {
            return _proxy.Post<ScheduledReportUpdateTaskRequestV2, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("update/v3"));
        }

        #endregion
    }
}
