/*
 * Client side of the dashboard repository over a communicator. Each call is sent to the
 * DashboardRepository handler as a method name, and the Base64 answer is turned back into
 * descriptors with DashboardReader.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Dashboard.Serialization;

namespace Scout.Plugins.Core.Dashboard
{
    public class DashboardRepositoryProxy : IDashboardRepository
    {
        private const string Handler = "DashboardRepository";
        private readonly ICommunicator _communicator;
        private readonly DashboardWriter _dashboardWriter = new DashboardWriter();
        private readonly DashboardReader _dashboardReader = new DashboardReader();

        public DashboardRepositoryProxy(ICommunicator communicator)
        {
            if (communicator == null) throw new ArgumentNullException("communicator");

            _communicator = communicator;
        }

        public DashboardReportDescriptor[] GetAvaliablesReports()
        {
            // This string must match the case label in DashboardRepositoryHandler.Handle,
            // otherwise the handler answers null.
            var answer = _communicator.Send(Handler, "GetAvaliablesReports");
            return CustomSerializer.Instance.DeserializeBase64<DashboardReportDescriptor[]>(_dashboardReader, answer);
        }
    }
}
