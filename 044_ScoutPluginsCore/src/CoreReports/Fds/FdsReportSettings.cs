/*
 * Holds FDS report settings: a column collection and a flag to build only summary data, plus a
 * Clone that deep-copies both.
 */
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsReportSettings : IReportSettings
	{
		public FdsReportSettings()
		{
			// Every new instance starts with the same nine columns, each created with true as its
			// third argument. The captions are fixed literals, not resources.
			ReportColumns = new ReportColumnCollection(
				new List<ReportColumn>
					{
						new ReportColumn("UnitDescription", "Описание", true),
						new ReportColumn("Drivers", "Водители", true),
						new ReportColumn("Fuel", "Заправки", true),
						new ReportColumn("Defuel", "Сливы", true),
						new ReportColumn("FuelBalance", "Объем топлива", true),
						new ReportColumn("Summary", "Всего", true),
						new ReportColumn("InMove", "В движении", true),
						new ReportColumn("Idling", "На ХХ", true),
						new ReportColumn("InBreak", "В разрывах", true)
					}.ToArray());
		}

		public ReportColumnCollection ReportColumns { get; set; }

		public bool BuildSummaryDataOnly { get; set; }

		public IReportSettings Clone()
		{
			// Each column is cloned one by one, so editing the copy's columns leaves this instance
			// untouched. A null ReportColumns throws here.
			var columns = new List<ReportColumn>(ReportColumns.ReportColumns.Length);

			foreach (var reportColumn in ReportColumns.ReportColumns)
			{
				columns.Add(reportColumn.Clone());
			}

			var result = new FdsReportSettings
								{
									ReportColumns = new ReportColumnCollection(columns.ToArray()),
									BuildSummaryDataOnly = BuildSummaryDataOnly
								};

			return result;
		}
	}
}
