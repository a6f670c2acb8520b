/*
 * Report statistics carry their statistic type id, a settable header and a settable list of
 * per-unit errors.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.DataSourceReports
{
	public interface ICustomReportStatistics
	{
		System.Guid StatisticTypeId { get; }

		Scout.Plugins.Core.Reports.CustomReports.CustomReportHeader Header { get; set; }

		System.Collections.Generic.IReadOnlyList<Scout.Plugins.Core.Reports.CustomReports.CustomReportTargetErrorInfo> UnitsError { get; set; }
	}
}
