/*
 * Decodes the version 1 geofence-visit layout: a geofence count, then for each geofence its Id,
 * Name and visit count, and for each visit two range offsets from the slice timestamp followed by
 * the absolute visit timestamp.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits.Serialization.Obsolete
{
    public class GeofenceVisitSliceReader
    {
        public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null) return null;

            // Only byte 1 is accepted; anything else throws SerializationException.
            if (reader.ReadByte() != 1)
            {
                throw new SerializationException();
            }

            var count = reader.ReadLength();
            // Arrays are sized straight from the stored lengths, so a count of 0 gives an empty
            // array rather than null.
            var geofences = new GeofenceVisitSliceGeofence[count];
            for (var i = 0; i < count; i++)
            {
                var geofenceId = reader.ReadInt32();
                var geofenceName = reader.ReadString();
                var visitCount = reader.ReadLength();
                var geofenceVisits = new GeofenceVisitSlicePeriod[visitCount];
                for (var j = 0; j < visitCount; j++)
                {
                    // The order must match the writer: range begin, range end, then the DateTime
                    // that becomes BeginTimeUtc.
                    var periodBegin = sliceTimestamp + reader.ReadSliceTimeOffset();
                    var periodEnd = sliceTimestamp + reader.ReadSliceTimeOffset();
                    var visitTimestamp = reader.ReadDateTime();
                    geofenceVisits[j] = new GeofenceVisitSlicePeriod(visitTimestamp, new DateTimeRange(periodBegin, periodEnd));
                }
                geofences[i] = new GeofenceVisitSliceGeofence(geofenceId, geofenceName, geofenceVisits);
            }

            return new GeofenceVisitSlice(geofences);
        }

    }
}
