/*
 * Report settings are tied to a statistic type and can produce an independent copy.
 */
namespace Scout.Plugins.Core.Reports.CustomReports
{
	public interface ICustomReportSettings
	{
		System.Guid StatisticTypeId { get; }

		ICustomReportSettings Clone();
	}
}
