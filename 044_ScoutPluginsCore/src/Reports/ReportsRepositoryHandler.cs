/*
 * Serves the receiving end of the reports repository channel. Handle reads a CommunicatorMessage,
 * picks a private method by its Method string, and that method decodes the Base64 Argument into a
 * request object. It then calls the wrapped IReportsRepository and encodes the result back into a
 * Base64 string. The reader and writer fields are created once with the handler and reused on
 * every message. Each request and reply type is read here with the same kind of serializer that
 * ReportsRepositoryProxy writes it with, so a change to a method name or serializer choice on one
 * side must be made on the other.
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

    public class ReportsRepositoryHandler : ICommunicatorMessageHandler
    {
        /// <summary>
        /// ReportsRepositoryProxy passes this same literal as the first argument of every Send, and
        /// uses the case labels below as its method strings.
        /// </summary>
        public const string HandlerName = "ReportsRepository";

        private readonly IReportsRepository _reportsRepository;

        /// <summary>
        /// Report DTOs go through this writer and reader; the reader is built with false, the same
        /// setting the proxy uses.
        /// </summary>
        private readonly ReportWriter _reportWriter = new ReportWriter();
        private readonly ReportReader _reportReader = new ReportReader(false);

        /// <summary>
        /// Scheduled-task requests and task lists use their own scheduling reader and writer.
        /// </summary>
        private readonly ReportSchedulingReader _reportTaskDtoReader = new ReportSchedulingReader();
        private readonly ReportSchedulingWriter _reportTaskDtoWriter = new ReportSchedulingWriter();

        /// <summary>
        /// Encodes the generic operation results, ObjectOperationResponse and ObjectIdResponse, for
        /// the cancel, create, update and delete replies.
        /// </summary>
        private readonly ObjectOperationsWriter _operationResponseWriter = new ObjectOperationsWriter();

        /// <summary>
        /// Decodes the id-based requests, ObjectGuidRequest and ObjectIdsRequest, used by
        /// GetRenderTemplate and DeleteReportTasks.
        /// </summary>
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();

        public ReportsRepositoryHandler(IReportsRepository reportsRepository)
        {
            // A null repository is rejected when the handler is built, not when the first message
            // is dispatched.
            if (reportsRepository == null)
            {
                throw new ArgumentNullException("reportsRepository");
            }
            this._reportsRepository = reportsRepository;
        }

        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // A missing message or method returns null instead of throwing; Argument itself is not
            // checked and goes straight to each decoder.
            if (message == null || message.Method == null)
            {
                return null;
            }

            // C# string switches compare ordinally and case-sensitively, so "startreport" or any
            // unlisted name falls through to the null return.
            switch (message.Method)
            {
                case "StartReport":
                    return this.StartReport(message.Argument);
                case "GetReport":
                    return this.GetReport(message.Argument);
                case "CancelReport":
                    return this.CancelReport(message.Argument);
                case "GetRenderTemplate":
                    return this.GetRenderTemplate(message.Argument);
                // These two requests carry no body, so message.Argument is ignored for them.
                case "GetServerConfiguration":
                    return this.GetServerConfiguration();
                case "DeleteReportTasks":
                    return this.DeleteReportTasks(message.Argument);
                case "CreateScheduledReportTask":
                    return this.CreateScheduledReportTask(message.Argument);
                case "UpdateScheduledReportTask":
                    return this.UpdateScheduledReportTask(message.Argument);
                case "GetScheduledReportTasks":
                    return this.GetScheduledReportTasks();
            }
            return null;
        }

        /// <summary>
        /// Every method below follows the same three steps: decode, call the repository, encode.
        /// For example, a StartReport message carries a ReportRequest and is answered with a
        /// ReportResponse from the report writer.
        /// </summary>
        private string StartReport(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ReportRequest>(this._reportReader, argumentStr);
            var result = this._reportsRepository.StartReport(request);
            return CustomSerializer.Instance.SerializeBase64<ReportResponse>(this._reportWriter, result);
        }

        private string GetReport(string argumentStr)
        {
            var reportDataRequest = CustomSerializer.Instance.DeserializeBase64<ReportDataRequest>(this._reportReader, argumentStr);
            var result = this._reportsRepository.GetReport(reportDataRequest);
            return CustomSerializer.Instance.SerializeBase64<ReportDataResponse>(this._reportWriter, result);
        }

        private string CancelReport(string argumentStr)
        {
            var reportCancellationRequest = CustomSerializer.Instance.DeserializeBase64<ReportCancellationRequest>(this._reportReader, argumentStr);
            var removed = this._reportsRepository.CancelReport(reportCancellationRequest);
            // The request is read with the report reader but the reply is written with the
            // operations writer, mirroring the proxy, which reads this reply with its operations
            // reader.
            return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(this._operationResponseWriter, removed);
        }

        private string GetRenderTemplate(string argumentStr)
        {
            // The template is looked up by a plain GUID request, so the object-operations reader
            // decodes it even though the answer is a report DTO.
            var reportId = CustomSerializer.Instance.DeserializeBase64<ObjectGuidRequest>(this._objectRequestReader, argumentStr);
            var reportTemplate = this._reportsRepository.GetRenderTemplate(reportId);
            return CustomSerializer.Instance.SerializeBase64<ReportRenderTemplate>(this._reportWriter, reportTemplate);
        }

        private string GetServerConfiguration()
        {
            var serverConfiguration = this._reportsRepository.GetServerConfiguration();
            return CustomSerializer.Instance.SerializeBase64<ReportServerConfigurationDto>(this._reportWriter, serverConfiguration);
        }

        private string GetScheduledReportTasks()
        {
            var reportTaskList = this._reportsRepository.GetScheduledReportTasks();
            // The whole collection from the repository is encoded in one string; no paging or
            // filtering happens here.
            return CustomSerializer.Instance.SerializeBase64<ScheduledReportTaskDtoCollection>(this._reportTaskDtoWriter, reportTaskList);
        }

        private string CreateScheduledReportTask(string argumentStr)
        {
            // Create and update both decode with the scheduling reader but answer through the
            // operations writer: an ObjectIdResponse for create and an ObjectOperationResponse for
            // update.
            var createRequest = CustomSerializer.Instance.DeserializeBase64<ScheduledReportCreateTaskRequest>(this._reportTaskDtoReader, argumentStr);
            var createResponse = this._reportsRepository.CreateScheduledReportTask(createRequest);
            return CustomSerializer.Instance.SerializeBase64<ObjectIdResponse>(this._operationResponseWriter, createResponse);
        }

        private string UpdateScheduledReportTask(string argumentStr)
        {
            var updateRequest = CustomSerializer.Instance.DeserializeBase64<ScheduledReportUpdateTaskRequest>(this._reportTaskDtoReader, argumentStr);
            var updateResponse = this._reportsRepository.UpdateScheduledReportTask(updateRequest);
            return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(this._operationResponseWriter, updateResponse);
        }

        private string DeleteReportTasks(string argumentStr)
        {
            // The list of task ids is passed on unchanged, and the repository's operation result
            // is returned encoded.
            var reportTaskIds = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(this._objectRequestReader, argumentStr);
            var removed = this._reportsRepository.DeleteReportTasks(reportTaskIds);
            return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(this._operationResponseWriter, removed);
        }
    }
}
