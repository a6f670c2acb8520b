/*
 * Encodes a geofence-visit slice in the version 1 layout the Obsolete reader decodes, writing each
 * geofence's Id and Name in full and each visit's range as offsets from the slice timestamp.
 */
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits.Serialization.Obsolete
{
    public class GeofenceVisitSliceWriter
    {
        private const byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, GeofenceVisitSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);
            // A null slice or Geofences list is written as length 0, which reads back as an empty
            // geofence array.
            if (slice == null || slice.Geofences == null)
            {
                writer.WriteLength(0);
                return;
            }

            writer.WriteLength(slice.Geofences.Count);
            foreach (var geofence in slice.Geofences)
            {
                writer.WriteInt32(geofence.Id);
                writer.WriteString(geofence.Name);
                // Each geofence and its Visits list must be non-null here.
                writer.WriteLength(geofence.Visits.Count);
                foreach (var geofenceVisit in geofence.Visits)
                {
                    writer.WriteSliceTimeOffset(geofenceVisit.PartRangeUtc.Begin - sliceTimestamp);
                    writer.WriteSliceTimeOffset(geofenceVisit.PartRangeUtc.End - sliceTimestamp);
                    writer.WriteDateTime(geofenceVisit.BeginTimeUtc);
                }
            }
        }
    }
}
