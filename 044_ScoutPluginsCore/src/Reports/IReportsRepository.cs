/*
 * Declares the server-side report calls: start a report, fetch its data, cancel it, read the
 * render template and server configuration, and manage scheduled report tasks. Scheduled tasks
 * come in two parallel sets, the original and V2, each with list, create and update calls;
 * deletion is one shared call that takes a list of task ids.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Plugins.Core.Reports
{
    public interface IReportsRepository :
        IRepository
    {
        ReportResponse StartReport(ReportRequest request);

        ReportDataResponse GetReport(ReportDataRequest reportDataRequest);
        ObjectOperationResponse CancelReport(ReportCancellationRequest reportCancellationRequest);
        ReportRenderTemplate GetRenderTemplate(ObjectGuidRequest reportTypeId);
        ReportServerConfigurationDto GetServerConfiguration();


        ObjectOperationResponse DeleteReportTasks(ObjectIdsRequest reportTaskIds);
        ScheduledReportTaskDtoCollection GetScheduledReportTasks();
        ObjectIdResponse CreateScheduledReportTask(ScheduledReportCreateTaskRequest request);
        ObjectOperationResponse UpdateScheduledReportTask(ScheduledReportUpdateTaskRequest request);


        /// <summary>
        /// The V2 calls mirror the ones above, using their own V2 request and collection types.
        /// </summary>
        ScheduledReportTaskDtoCollectionV2 GetScheduledReportTasksV2();
        ObjectIdResponse CreateScheduledReportTaskV2(ScheduledReportCreateTaskRequestV2 request);
        ObjectOperationResponse UpdateScheduledReportTaskV2(ScheduledReportUpdateTaskRequestV2 request);

    }
}
