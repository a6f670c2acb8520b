/*
 * Carries the report data that answers a data request; set only in the constructor.
 */
using Scout.Plugins.Core.Reports.Contracts;

namespace Scout.Plugins.Core.Quickeports
{
    public class QuickeportDataResponse
    {
        public readonly ReportDataDto ReportData;

        public QuickeportDataResponse(ReportDataDto reportData)
        {
            ReportData = reportData;
        }
    }
}
