/*
 * Pairs a UTC timestamp with a read-only list of geofence ids; both properties are set only
 * through the constructor, which chains to this() so struct fields are assigned first.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits
{
    public struct GeofenceVisitSlicePoint
    {
        public DateTime TimestampUtc { get; private set; }

        public IReadOnlyList<int> GeofenceIds { get; private set; }

        public GeofenceVisitSlicePoint(DateTime timestampUtc, IReadOnlyList<int> geofenceIds)
            : this()
        {
            TimestampUtc = timestampUtc;
            GeofenceIds = geofenceIds;
        }        
    }
}
