/*
 * Wraps the ReportResponse returned when a Quickeport starts; the readonly field is assigned only
 * in the constructor.
 */
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Quickeports
{
    public class QuickeportStartResponse
    {
        public readonly ReportResponse ReportResponse;

        public QuickeportStartResponse(ReportResponse reportResponse)
        {
            ReportResponse = reportResponse;
        }
    }
}
