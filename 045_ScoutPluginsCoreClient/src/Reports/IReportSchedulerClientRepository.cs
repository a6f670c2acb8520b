using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Defines methods to work with server scheduled report tasks.
    /// </summary>
    public interface IReportSchedulerClientRepository : IRepository
    {
        /// <summary>
        /// Deletes server scheduled report tasks by identifiers.
        /// </summary>
        /// <param name="reportTaskIds">Identifiers of tasks.</param>
        /// <returns>Deletion response.</returns>
        ObjectOperationResponse DeleteReportTasks(ObjectIdsRequest reportTaskIds);

        /// <summary>
        /// Gets all server scheduled report tasks.
        /// </summary>
        /// <returns>Created execution server scheduled report tasks.</returns>
        ScheduledReportTaskDtoCollectionV2 GetScheduledReportTasks();

        /// <summary>
        /// Creates a report plan.
        /// </summary>
        /// <param name="request">A <see cref="ScheduledReportCreateTaskRequestV2"/>.</param>
        /// <returns>Creation response.</returns>
        ObjectIdResponse CreateScheduledReportTask(ScheduledReportCreateTaskRequestV2 request);

        /// <summary>
        /// Creates a virtual report plan.
        /// </summary>
        /// <param name="request">A <see cref="ScheduledReportCreateTaskRequestV2"/>.</param>
        /// <returns>Creation response.</returns>
        ObjectIdResponse CreateVirtualScheduledReportTask(ScheduledReportCreateTaskRequestV2 request);

        /// <summary>
        /// Updates a report plan.
        /// </summary>
        /// <param name="request">A <see cref="ScheduledReportUpdateTaskRequestV2"/>.</param>
        /// <returns>Updating response.</returns>
        ObjectOperationResponse UpdateScheduledReportTask(ScheduledReportUpdateTaskRequestV2 request);
    }
}
