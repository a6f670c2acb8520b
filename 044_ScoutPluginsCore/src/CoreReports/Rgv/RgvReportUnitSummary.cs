/*
 * Summarises one unit with preformatted time and mileage strings, counts of visits and visited
 * zones, text for zones not visited and the per-zone summary items.
 */
namespace Scout.Plugins.Core.CoreReports.Rgv
{
	public class RgvReportUnitSummary
	{
        public RgvReportUnitSummary()
        {
            // Starts empty so an unassigned summary can still be enumerated.
            GeoZonesSummaries = new RgvReportSummaryItem[0];
        }
        
        public string OverallTime { get; set; }
        public string TimeInZones { get; set; }
        public string TimeOutOfZones { get; set; }
        public string TotalMileage { get; set; }
        public int TotalVisitsCount { get; set; }
        public int TotalVisitedZonesCount { get; set; }
        public string NotVisitedZonesText { get; set; }
        public RgvReportSummaryItem[] GeoZonesSummaries { get; set; }
	}
}
