/*
 * Pairs a report request with an optional wizard page; Page is nullable, so null means no
 * particular page was named.
 */
using Scout.Plugins.Core.Client.Reports.DataSources;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportWizardRequest
    {
        public ReportRequestInfo Request { get; private set; }

        public ReportWizardPageIdentity? Page { get; private set; }

        public ReportWizardRequest(ReportRequestInfo request, ReportWizardPageIdentity? page)
        {
            Request = request;
            Page = page;
        }
    }
}
