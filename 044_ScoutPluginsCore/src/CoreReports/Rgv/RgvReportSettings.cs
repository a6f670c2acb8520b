/*
 * Defines the geozone report settings: the zones to check, each with its own minimum visit time,
 * plus grouping and display switches and a minimum gap between visits to the same zone. The
 * constructor sets defaults, and Clone makes a deep copy, so a copy's zone array and entries can
 * change without touching the original. RgvReportSummaryItem, a summary row naming a zone and a
 * unit, also lives here.
 */
using System.Linq;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rgv
{
	public class RgvReportSettingsGeozone
	{
	    public System.TimeSpan MinVisitTime { get; set; }
	    public int GeoZoneId { get; set; }
	}

	public class RgvReportSummaryItem
	{
        public string ZoneName { get; set; }
        public string UnitName { get; set; }
        public int UnitId { get; set; }
        public int VisitsCount { get; set; }
        public string FirstEntryTime { get; set; }
        public string LastExitTime { get; set; }
        public string MileageInZone { get; set; }
        public string MileageOutOfZone { get; set; }
        public string TimeInZone { get; set; }
        public string TimeOutOfZone { get; set; }
	}
    
	public class RgvReportSettings : IReportSettings
	{
        public RgvReportSettingsGeozone[] GeoZones { get; set; }
        public bool IsZonesGroupedReportEnabled { get; set; }
        public bool IsUnitsGroupedReportEnabled { get; set; }
        public bool ShowSummaryOnly { get; set; }
        public bool ShowNotVisitedZonesList { get; set; }
        public bool FilterZonesWithoutStops { get; set; }
        public System.TimeSpan MinTimeBetweenSameGeoZoneVisit { get; set; }

		public RgvReportSettings()
		{
            // An empty array rather than null, so code that enumerates GeoZones on fresh settings
            // needs no null check.
            GeoZones = new RgvReportSettingsGeozone[0];

            ShowSummaryOnly = false;
            ShowNotVisitedZonesList = false;
            FilterZonesWithoutStops = false;
		    // Both groupings start enabled and the other switches start off. The minimum gap
		    // between visits to the same zone starts at zero.
		    IsUnitsGroupedReportEnabled = true;
		    IsZonesGroupedReportEnabled = true;
		    MinTimeBetweenSameGeoZoneVisit = System.TimeSpan.FromSeconds(0);
		}

	    /// <summary>
	    /// Copies each scalar setting, then rebuilds the zone array entry by entry.
	    /// </summary>
	    public IReportSettings Clone()
	    {
            var settings = new RgvReportSettings
            {
                IsUnitsGroupedReportEnabled = this.IsUnitsGroupedReportEnabled,
                IsZonesGroupedReportEnabled = this.IsZonesGroupedReportEnabled,
                FilterZonesWithoutStops = this.FilterZonesWithoutStops,
                MinTimeBetweenSameGeoZoneVisit = this.MinTimeBetweenSameGeoZoneVisit,
                ShowSummaryOnly = this.ShowSummaryOnly,
                ShowNotVisitedZonesList = this.ShowNotVisitedZonesList,
            };

            // A null GeoZones becomes the constructor's empty array in the copy, not null. Inside
            // the array, null entries stay null and others become new objects. For example, [A,
            // null] copies to [A', null].
            if (this.GeoZones != null)
            {
                settings.GeoZones = this.GeoZones
                    .Select(z => z == null
                        ? null
                        : new RgvReportSettingsGeozone
                        {
                            GeoZoneId = z.GeoZoneId,
                            MinVisitTime = z.MinVisitTime,
                        })
                    .ToArray();
            }

	        return settings;
	    }
	}
}
