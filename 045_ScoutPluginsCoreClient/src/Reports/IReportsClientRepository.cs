using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;

namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Defines methods to work with server report.
    /// </summary>
    public interface IReportsClientRepository : IRepository
    {
        /// <summary>
        /// Starts report generation in the background by specified report database identifiers.
        /// </summary>
        /// <param name="startRequest">A <see cref="ReportRequest"/>.</param>
        /// <returns>A <see cref="ReportResponse"/>.</returns>
        ReportResponse StartReport(ReportRequest startRequest);

        /// <summary>
        /// Gets the status of report by identifier.
        /// </summary>
        /// <param name="reportId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ReportStatusResponse"/>.</returns>
        ReportStatusResponse GetReportStatus(ObjectGuidRequest reportId);

        /// <summary>
        /// Gets the statuses of report by identifiers.
        /// </summary>
        /// <param name="reportsIds">A <see cref="ObjectGuidsRequest"/>.</param>
        /// <returns>A <see cref="ReportStatusCollectionResponse"/>.</returns>
        ReportStatusCollectionResponse GetReportsStatuses(ObjectGuidsRequest reportsIds);

        /// <summary>
        /// Gets report data dto by identifier.
        /// </summary>
        /// <param name="reportId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ReportDataDto"/>.</returns>
        ReportDataDto GetReportData(ObjectGuidRequest reportId); 

        /// <summary>
        /// Cancels report generation in the background by specified report identifier if it is in progress, otherwise removes report from the executor.
        /// </summary>
        /// <param name="reportCancellationRequest">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ObjectOperationResponse"/>.</returns>
        ObjectOperationResponse CancelReport(ObjectGuidRequest reportCancellationRequest);

        /// <summary>
        /// Cancels the report by its id and report type.
        /// </summary>
        /// <param name="reportCancellationRequest">A <see cref="ReportCancellationRequest2"/>.</param>
        /// <returns>A <see cref="ObjectOperationResponse"/>.</returns>
        ObjectOperationResponse CancelReport2(ReportCancellationRequest2 reportCancellationRequest);

        /// <summary>
        /// Starts the report with its data requested in parallel chunks.
        /// </summary>
        /// <param name="startRequest">A <see cref="ReportRequest"/>.</param>
        /// <returns>A <see cref="ReportResponse"/>.</returns>
        ReportResponse StartReportParallel(ReportRequest startRequest);

        /// <summary>
        /// Gets rendered report by identifier.
        /// </summary>
        /// <param name="reportId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ReportRenderResponse"/>.</returns>
        ReportRenderResponse GetRenderedReport(ObjectGuidRequest reportId);

        /// <summary>
        /// Gets the render template of report.
        /// </summary>
        /// <param name="reportTypeId">A <see cref="ObjectGuidRequest"/>.</param>
        /// <returns>A <see cref="ReportRenderTemplate"/>.</returns>
        ReportRenderTemplate GetRenderTemplate(ObjectGuidRequest reportTypeId);
        
        /// <summary>
        /// Gets the client report server configuration.
        /// </summary>
        /// <returns>A <see cref="ReportServerConfigurationDto"/>.</returns>
        ReportServerConfigurationDto GetServerConfiguration();
    }
}
