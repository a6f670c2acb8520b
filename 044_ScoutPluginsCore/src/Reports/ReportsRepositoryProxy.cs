/*
 * Implements IReportsRepository on the calling side by forwarding each call over an ICommunicator.
 * Each method encodes its request to a Base64 string and sends it under the handler name with a
 * method string. It then decodes the returned string into the expected response type. Reader and
 * writer instances are created once per proxy and reused across calls. Each type goes through a
 * fixed serializer, such as ReportRequest through the report writer or ObjectIdsRequest through
 * the operations writer, and the receiving side must decode with the matching reader. Nothing is
 * cached, so every call is a full round trip through the communicator.
 */
namespace Scout.Plugins.Core.Reports
{
    using System;

    using Scout.Infrastructure.Net.Communication;
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.ObjectOperations;
    using Scout.Plugins.Core.ObjectOperations.Serialization;
    using Scout.Plugins.Core.Reports.DataSourceReports;
    using Scout.Plugins.Core.Reports.Scheduling;
    using Scout.Plugins.Core.Reports.Scheduling.Serialization;
    using Scout.Plugins.Core.Reports.Serialization.V0;

    public class ReportsRepositoryProxy : IReportsRepository
    {
        /// <summary>
        /// ReportsRepositoryHandler declares the same literal as its HandlerName.
        /// </summary>
        private const string Handler = "ReportsRepository";

        private readonly ICommunicator _communicator;

        /// <summary>
        /// Report DTOs go through this pair; the reader is built with false, as on the handler
        /// side.
        /// </summary>
        private readonly ReportWriter _reportWriter = new ReportWriter();
        private readonly ReportReader _reportReader = new ReportReader(false);

        /// <summary>
        /// Used for scheduled-task requests and for the task collections returned by the two
        /// GetScheduledReportTasks methods.
        /// </summary>
        private readonly ReportSchedulingReader _reportTaskDtoReader = new ReportSchedulingReader();
        private readonly ReportSchedulingWriter _reportTaskDtoWriter = new ReportSchedulingWriter();
       
        /// <summary>
        /// Reads the operation results (ObjectOperationResponse and ObjectIdResponse) returned by
        /// cancel, create, update and delete.
        /// </summary>
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();

        /// <summary>
        /// Writes the id-based requests: the GUID for GetRenderTemplate and the id list for
        /// DeleteReportTasks.
        /// </summary>
        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();

        public ReportsRepositoryProxy(ICommunicator communicator)
        {
            // A null communicator is rejected at construction, so the methods below can call Send
            // without checking it.
            if (communicator == null)
            {
                throw new ArgumentNullException("communicator");
            }
            this._communicator = communicator;
        }

        public ReportResponse StartReport(ReportRequest request)
        {
            var requestStr = CustomSerializer.Instance.SerializeBase64<ReportRequest>(this._reportWriter, request);
            // The second argument to Send is the case label the handler switches on; the returned
            // string is decoded with the report reader.
            var result = this._communicator.Send(Handler, "StartReport", requestStr);
            return CustomSerializer.Instance.DeserializeBase64<ReportResponse>(this._reportReader, result);
        }

        public ReportDataResponse GetReport(ReportDataRequest reportDataRequest)
        {
            var reportDataRequestStr = CustomSerializer.Instance.SerializeBase64<ReportDataRequest>(this._reportWriter, reportDataRequest);
            var result = this._communicator.Send(Handler, "GetReport", reportDataRequestStr);
            return CustomSerializer.Instance.DeserializeBase64<ReportDataResponse>(this._reportReader, result);
        }

        public ObjectOperationResponse CancelReport(ReportCancellationRequest reportCancellationRequest)
        {
            // The request goes out through the report writer, but the reply is an operation result
            // and is therefore read with the operations reader.
            var reportSerialized = CustomSerializer.Instance.SerializeBase64<ReportCancellationRequest>(this._reportWriter, reportCancellationRequest);
            var result = this._communicator.Send(Handler, "CancelReport", reportSerialized);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(this._objectRequestReader, result);
        }

        public ReportRenderTemplate GetRenderTemplate(ObjectGuidRequest reportTypeId)
        {
            // The reverse of CancelReport: the GUID request is written with the operations writer,
            // while the template reply is read with the report reader.
            var reportIdSerialized = CustomSerializer.Instance.SerializeBase64<ObjectGuidRequest>(this._objectRequestWriter, reportTypeId);
            var result = this._communicator.Send(Handler, "GetRenderTemplate", reportIdSerialized);
            return CustomSerializer.Instance.DeserializeBase64<ReportRenderTemplate>(this._reportReader, result);
        }

        public ReportServerConfigurationDto GetServerConfiguration()
        {
            // No request body is needed, so null is sent as the argument and only the reply is
            // decoded.
            var result = this._communicator.Send(Handler, "GetServerConfiguration", null);
            return CustomSerializer.Instance.DeserializeBase64<ReportServerConfigurationDto>(this._reportReader, result);
        }

        public ScheduledReportTaskDtoCollection GetScheduledReportTasks()
        {
            // Also sends a null argument; the reply is a whole task collection read with the
            // scheduling reader.
            var result = this._communicator.Send(Handler, "GetScheduledReportTasks", null);
            return CustomSerializer.Instance.DeserializeBase64<ScheduledReportTaskDtoCollection>(this._reportTaskDtoReader, result);
        }

        public ObjectIdResponse CreateScheduledReportTask(ScheduledReportCreateTaskRequest request)
        {
            // Create and update requests use the scheduling writer, while their replies are
            // operation results read with the operations reader.
            var createRequestStr = CustomSerializer.Instance.SerializeBase64<ScheduledReportCreateTaskRequest>(this._reportTaskDtoWriter, request);
            var result = this._communicator.Send(Handler, "CreateScheduledReportTask", createRequestStr);
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(this._objectRequestReader, result);
        }

        public ObjectOperationResponse UpdateScheduledReportTask(ScheduledReportUpdateTaskRequest request)
        {
            var updateRequestStr = CustomSerializer.Instance.SerializeBase64<ScheduledReportUpdateTaskRequest>(this._reportTaskDtoWriter, request);
            var result = this._communicator.Send(Handler, "UpdateScheduledReportTask", updateRequestStr);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(this._objectRequestReader, result);
        }

        public ScheduledReportTaskDtoCollectionV2 GetScheduledReportTasksV2()
        {
            // The V2 methods follow the same pattern with the V2 DTO types and method strings
            // ending in V2, and keep the same writer and reader choices as their unsuffixed
            // counterparts.
            var result = this._communicator.Send(Handler, "GetScheduledReportTasksV2", null);
            return CustomSerializer.Instance.DeserializeBase64<ScheduledReportTaskDtoCollectionV2>(this._reportTaskDtoReader, result);
        }

        public ObjectIdResponse CreateScheduledReportTaskV2(ScheduledReportCreateTaskRequestV2 request)
        {
            var createRequestStr = CustomSerializer.Instance.SerializeBase64<ScheduledReportCreateTaskRequestV2>(this._reportTaskDtoWriter, request);
            var result = this._communicator.Send(Handler, "CreateScheduledReportTaskV2", createRequestStr);
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(this._objectRequestReader, result);
        }

        public ObjectOperationResponse UpdateScheduledReportTaskV2(ScheduledReportUpdateTaskRequestV2 request)
        {
            var updateRequestStr = CustomSerializer.Instance.SerializeBase64<ScheduledReportUpdateTaskRequestV2>(this._reportTaskDtoWriter, request);
            var result = this._communicator.Send(Handler, "UpdateScheduledReportTaskV2", updateRequestStr);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(this._objectRequestReader, result);
        }

        public ObjectOperationResponse DeleteReportTasks(ObjectIdsRequest reportTaskIds)
        {
            // The id list is written with the operations writer, and the ObjectOperationResponse
            // reply comes back through the operations reader.
            var reportTasksStr = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(this._objectRequestWriter, reportTaskIds);
            var result = this._communicator.Send(Handler, "DeleteReportTasks", reportTasksStr);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(this._objectRequestReader, result);
        }
    }
}
