using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Units;

namespace Scout.Plugins.Core.CoreReports.Fds
{
	/// <summary>
	/// Holds no state.
	/// </summary>
	public class FdsReportInteractionDataSource
	{
	}
}
