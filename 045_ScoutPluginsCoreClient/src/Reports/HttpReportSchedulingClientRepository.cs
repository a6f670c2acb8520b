using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Scheduling.Serialization;

namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Contains methods to work with server scheduled report tasks.
    /// </summary>
    public class HttpReportSchedulingClientRepository : IReportSchedulerClientRepository
    {
        /// <summary>
        /// Every call goes through this proxy. The version sits in its base URI, and each method
        /// adds only its own path.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        /// <summary>
        /// Initializes a new instance of the HttpReportSchedulingClientRepository class.
        /// </summary>
        /// <param name="connection">HTTP connection.</param>
        public HttpReportSchedulingClientRepository(ScoutHttpConnection connection)
        {
            // NOTE: Use "3" as the version number specified in the base URI, because 
            //       the methods operate with scheduled report management whereas
            //       request v2 performs two processes (scheduled report management + report execution).
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(
                ScoutHttpUriHelper.ReportTasksBase, "3"));

            // These serialize the scheduled task requests and collections. The object-operation
            // pair below covers ids and operation results.
            var scheduledReportReader = new ReportSchedulingReader();
            var scheduledReportWriter = new ReportSchedulingWriter();       

            var writer = new ObjectOperationsWriter();
            var reader = new ObjectOperationsReader();
            // Deletion sends ObjectIdsRequest. Creation returns ObjectIdResponse, and update and
            // delete return ObjectOperationResponse.
            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<ObjectIdsRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<ObjectGuidRequest>(writer, reader);

            _proxy.RegisterCustomSerialization<ScheduledReportCreateTaskRequest>(scheduledReportWriter, scheduledReportReader);
            _proxy.RegisterCustomSerialization<ScheduledReportUpdateTaskRequest>(scheduledReportWriter, scheduledReportReader);
            _proxy.RegisterCustomSerialization<ScheduledReportTaskDtoCollection>(scheduledReportWriter, scheduledReportReader);
            // The V2 create, update and collection types are the ones the methods below send and
            // receive.
            _proxy.RegisterCustomSerialization<ScheduledReportCreateTaskRequestV2>(scheduledReportWriter, scheduledReportReader);
            _proxy.RegisterCustomSerialization<ScheduledReportUpdateTaskRequestV2>(scheduledReportWriter, scheduledReportReader);
            _proxy.RegisterCustomSerialization<ScheduledReportTaskDtoCollectionV2>(scheduledReportWriter, scheduledReportReader);
            _proxy.RegisterCustomSerialization<ScheduledReportTaskDtoCollectionV2>(scheduledReportWriter, scheduledReportReader);
        }

        /// <summary>
        /// Deletes server scheduled report tasks by identifiers.
        /// </summary>
        /// <param name="reportTaskIds">Identifiers of tasks.</param>
        /// <returns>Deletion response.</returns>
        public ObjectOperationResponse DeleteReportTasks(ObjectIdsRequest reportTaskIds)
        {
            // The ids travel in the request body, and the method path is only "v3" on the base
            // URI.
            return _proxy.Delete<ObjectIdsRequest, ObjectOperationResponse>(reportTaskIds, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("v3"));
        }

        /// <summary>
        /// Gets all server scheduled report tasks.
        /// </summary>
        /// <returns>Created execution server scheduled report tasks.</returns>
        public ScheduledReportTaskDtoCollectionV2 GetScheduledReportTasks()
        {
            // Takes no filter and returns every task as one V2 collection.
            return _proxy.Get<ScheduledReportTaskDtoCollectionV2>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("v3"));
        }

        /// <summary>
        /// Creates a report plan.
        /// </summary>
        /// <param name="request">A <see cref="ScheduledReportCreateTaskRequestV2"/>.</param>
        /// <returns>Creation response.</returns>
        public ObjectIdResponse CreateScheduledReportTask(ScheduledReportCreateTaskRequestV2 request)
        {
            // Returns the id of the new task in an ObjectIdResponse.
            return _proxy.Post<ScheduledReportCreateTaskRequestV2, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("create/v3"));
        }

        /// <summary>
        /// Creates a virtual report plan.
        /// </summary>
        /// <param name="request">A <see cref="ScheduledReportCreateTaskRequestV2"/>.</param>
        /// <returns>Creation response.</returns>
        public ObjectIdResponse CreateVirtualScheduledReportTask(ScheduledReportCreateTaskRequestV2 request)
        {
            // Uses the same request type as CreateScheduledReportTask. Only the method path
            // differs, by the trailing "/virtual".
            return _proxy.Post<ScheduledReportCreateTaskRequestV2, ObjectIdResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("create/v3/virtual"));
        }
        
        /// <summary>
        /// Updates a report plan.
        /// </summary>
        /// <param name="request">A <see cref="ScheduledReportUpdateTaskRequestV2"/>.</param>
        /// <returns>Updating response.</returns>
        public ObjectOperationResponse UpdateScheduledReportTask(ScheduledReportUpdateTaskRequestV2 request)
        {
            // Update uses POST, like create, and returns an operation result rather than an id.
            return _proxy.Post<ScheduledReportUpdateTaskRequestV2, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("update/v3"));
        }
    }
}
