/*
 * Lays out the per-unit part and the zone-grouped part of the geozone report as days holding
 * visits, plus a summary per unit. Constructors start every array empty, and RgvReportWriter
 * writes any null array as an empty one.
 */
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rgv
{
	public class RgvReportDay
	{
        public RgvReportDay()
	    {
	       Visits = new RgvReportVisit[0]; 
	    }
        
        public System.DateTime Day { get; set; }
        public string DayText { get; set; }
        public bool IsWeekend { get; set; }
        public RgvReportVisit[] Visits { get; set; }
	}
    
	public class RgvReportGeozones
	{
        public RgvReportGeozones()
	    {
	        DaysVisits = new RgvReportDay[0];
	        TotalSummaries = new RgvReportGeozoneSummary[0];
	    }

        public RgvReportDay[] DaysVisits { get;  set; }
        public RgvReportGeozoneSummary[] TotalSummaries { get;  set; }
	    public string NotVisitedGeoZonesText { get; set; }
	}
    
	public class RgvReportUnit
	{
        public RgvReportUnit()
	    {
	        DaysVisits = new RgvReportDay[0];
	    }
        
        public string UnitName { get; set; }
        public int UnitId { get; set; }
        public RgvReportDay[] DaysVisits { get; set; }
        /// <summary>
        /// Summary has no default and stays null unless assigned; the writer keeps it nullable.
        /// </summary>
        public RgvReportUnitSummary Summary { get; set; }
	}
}
