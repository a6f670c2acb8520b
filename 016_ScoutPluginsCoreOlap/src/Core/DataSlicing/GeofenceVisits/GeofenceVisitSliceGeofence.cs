/*
 * Groups one geofence's numeric Id and Name with its list of visit periods; all three are set only
 * in the constructor.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits
{
    public class GeofenceVisitSliceGeofence
    {
        /// <summary>
        /// The Standard writer deduplicates by this value alone, so entries sharing an Id share the
        /// first Name seen.
        /// </summary>
        public int Id { get; private set; }

        public string Name { get; private set; }

        public IReadOnlyList<GeofenceVisitSlicePeriod> Visits { get; private set; }

        public GeofenceVisitSliceGeofence(int geofenceId, string geofenceName, IReadOnlyList<GeofenceVisitSlicePeriod> visits)
        {
            Id = geofenceId;
            Name = geofenceName;
            Visits = visits;
        }
    }
}
