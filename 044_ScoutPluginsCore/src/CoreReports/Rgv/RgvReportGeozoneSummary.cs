/*
 * Totals for one entry of the zone-grouped report: the summary items it groups, a visit count, and
 * preformatted text for time and mileage in and out of the zone and for first entry and last exit.
 */
namespace Scout.Plugins.Core.CoreReports.Rgv
{
	public class RgvReportGeozoneSummary
	{
	    public RgvReportSummaryItem[] GeoZoneVisitsSummaries { get; set; }
	    public int TotalVisitsCount { get; set; }
	    public string TimeInZone { get; set; }
	    public string TimeOutOfZone { get; set; }
	    public string MileageInZone { get; set; }
	    public string MileageOutOfZone { get; set; }
	    public string FirstEntryTime { get; set; }
	    public string LastExitTime { get; set; }
	}
}
