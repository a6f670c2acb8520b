/*
 * Wraps the ReportRequest that starts a Quickeport; the readonly field is assigned only in the
 * constructor.
 */
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Quickeports
{
    public class QuickeportStartRequest
    {
        public readonly ReportRequest ReportRequest;

        public QuickeportStartRequest(ReportRequest reportRequest)
        {
            ReportRequest = reportRequest;
        }
    }
}
