/*
 * Describes one zone visit by one unit. It keeps both DateTime values and display strings for
 * entry and exit, along with a duration, a visit number, and mileage and time figures after the
 * previous visit or zone.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Rgv
{
	public class RgvReportVisit
	{
	    public string ZoneName { get; set; }
        public string UnitName { get; set; }
        public int UnitId { get; set; }
        public string EntryTime { get; set; }
        /// <summary>
        /// The string and DateTime forms are assigned and serialized separately, so nothing here
        /// keeps them in agreement.
        /// </summary>
        public DateTime EntryDateTime { get; set; }
        public string ExitTime { get; set; }
        public DateTime ExitDateTime { get; set; }
        public DateTime TrackBeginDateTime { get; set; }
        public string Duration { get; set; }
        public int NumberOfVisit { get; set; }
        public string MileageInZone { get; set; }
        public string MileageAfterLastVisit { get; set; }
        public string MileageAfterLastZone { get; set; }
        public string TimeAfterLastZone { get; set; }
    }
}
