/*
 * Holds one day's header text, its rows and a summary row.
 */
namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsDayData
	{
		public string DayDataHeader { get; set; }
		public FdsRow[] DayRows { get; set; }
		public FdsRow SummaryRow { get; set; }
	}
}
