/*
 * Report input: the statistics array, the target type name, and the time window from Begin to End.
 */
using System;

namespace Scout.Plugins.Core.Reports.DataSourceReports
{
	public interface IReportInfo
	{
		Scout.Plugins.Core.Reports.DataSourceReports.ICustomReportStatistics[] StatisticsData { get; }

		string TargetType { get; }

		System.DateTime Begin { get; }

		System.DateTime End { get; }
	}
}
