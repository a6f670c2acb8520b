/*
 * Dashboard repository that talks over Scout HTTP. It wraps a ScoutHttpProxy bound to "dashboard"
 * and maps each repository call onto a Put or a Get.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Dashboard.Serialization;
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Dashboard
{
    public class HttpDashboardRepository : IDashboardRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpDashboardRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, "dashboard");

            var writer = new DashboardWriter();
            var reader = new DashboardReader();

            // Both the single descriptor and the array form are registered, so the custom reader
            // and writer also cover the array that GetAvaliablesReports returns.
            _proxy.RegisterCustomSerialization<DashboardReportDescriptor>(writer, reader);
            _proxy.RegisterCustomSerialization<DashboardReportDescriptor[]>(writer, reader);
        }

         public ReportResponse StartReport(ReportRequest startRequest)
         {
             return _proxy.Put<ReportRequest, ReportResponse>(startRequest);
         }

        public DashboardReportDescriptor[] GetAvaliablesReports()
        {
            return _proxy.Get<DashboardReportDescriptor[]>("GetAvaliablesReports");
        }
    }
}
