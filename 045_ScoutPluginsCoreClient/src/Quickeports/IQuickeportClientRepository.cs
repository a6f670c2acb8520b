/*
 * A client repository contract for quick reports: StartReport and GetReportData each take a typed
 * request. CreateQuickReportDataFunc has no access modifier, so it is internal to this assembly.
 */
using System;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Quickeports;
using Scout.Plugins.Core.Reports.Contracts;

namespace Scout.Plugins.Core.Client.Quickeports
{

    delegate ReportData CreateQuickReportDataFunc(Guid reportId, ReportDataDto reportDataDto, Guid reportTypeId);

    public interface IQuickeportClientRepository : IRepository
    {
        QuickeportStartResponse StartReport(QuickeportStartRequest request);

        QuickeportDataResponse GetReportData(QuickeportDataRequest request);
    }
}
