/*
 * Holds the per-geofence visit data of one slice as a read-only list, stored exactly as passed to
 * the constructor.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits
{
    public class GeofenceVisitSlice : ISliceData
    {
        public GeofenceVisitSlice(IReadOnlyList<GeofenceVisitSliceGeofence> geofences)
        {
            this.Geofences = geofences;
        }

        public IReadOnlyList<GeofenceVisitSliceGeofence> Geofences { get; private set; }
    }
}
