/*
 * Server side of the dashboard repository call. It receives communicator messages, runs the
 * requested repository method and returns the result serialized to Base64 with DashboardWriter.
 * DashboardRepositoryProxy sends to the same handler name and decodes the reply with
 * DashboardReader.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Dashboard.Serialization;

namespace Scout.Plugins.Core.Dashboard
{
    public class DashboardRepositoryHandler : ICommunicatorMessageHandler
    {
        private readonly IDashboardRepository _dashboardRepository;
        private readonly DashboardWriter _dashboardWriter = new DashboardWriter();
        public const string HandlerName = "DashboardRepository";

        public DashboardRepositoryHandler(IDashboardRepository dashboardRepository)
        {
            if (dashboardRepository == null)
            {
                throw new ArgumentNullException("dashboardRepository");
            }
            _dashboardRepository = dashboardRepository;
        }

        /// <summary>
        /// Returns null for a null message, a null method or any method name other than
        /// GetAvaliablesReports, so unsupported requests get no payload.
        /// </summary>
        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            if (message == null || message.Method == null)
            {
                return null;
            }

            switch (message.Method)
            {
                case "GetAvaliablesReports":
                    return GetAvaliablesReports();
            }

            return null;
        }

        private string GetAvaliablesReports()
        {
            var reports = _dashboardRepository.GetAvaliablesReports();
            return CustomSerializer.Instance.SerializeBase64(_dashboardWriter, reports);
        }
    }
}
