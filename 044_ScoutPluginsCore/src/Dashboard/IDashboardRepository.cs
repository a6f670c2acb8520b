/*
 * Repository contract that returns the dashboard report descriptors marked as available.
 */
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Dashboard
{
    public interface IDashboardRepository : IRepository
    {
        DashboardReportDescriptor[] GetAvaliablesReports();
    }
}
