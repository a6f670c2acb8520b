/*
 * Holds the per-unit rows plus one summary row across them.
 */
namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsUnitsData
	{
		public FdsRow[] UnitsRows { get; set; }
		public FdsRow SummaryRow { get; set; }
	}
}
