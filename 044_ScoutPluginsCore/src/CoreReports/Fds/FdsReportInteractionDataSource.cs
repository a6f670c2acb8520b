/*
 * Defines no members; FdsGroupReport holds an instance as its interaction data source.
 */
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsReportInteractionDataSource
	{
	}
}
