/*
 * Decodes the Standard geofence-visit layout written by the matching Standard writer. After a
 * version byte and a geofence count, it reads a dictionary of distinct geofence Id and Name pairs
 * keyed by position. Each geofence record then refers to that dictionary by a one-byte or two-byte
 * index instead of repeating its name. When more than five geofences are stored, a pair of
 * millisecond bounds follows the dictionary and visit timestamps are read as bounded integers;
 * otherwise they are read as full DateTime values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.Core.Geofences;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits.Serialization.Standard
{
    public class GeofenceVisitSliceReader
    {
        private static readonly byte Version = 1;

        /// <summary>
        /// Must equal the writer's constant; a count above it selects the adaptive layout, so five
        /// geofences are read the ordinary way and six adaptively.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;

        public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null) return null;

            // Any version byte other than 1 throws SerializationException.
            if (reader.ReadByte() != Version)
            {
                throw new SerializationException("Version mismatch");
            }

            var count = reader.ReadCount();

            // The writer stops right after a zero count, so no dictionary follows and an empty
            // slice is returned.
            if (count == 0)
            {
                return new GeofenceVisitSlice(new GeofenceVisitSliceGeofence[0]);
            }

            // The dictionary always comes before the geofence records, and in the adaptive case
            // the bounds sit between them.
            var sliceDictionary = ReadSliceDictionary(reader);
            GeofenceVisitSliceGeofence[] sliceGeofences;
            if (count > AdaptiveWriteMinPointsRequiered)
            {
                var boundsInfo = ReadBoundsInfo(reader);
                sliceGeofences = ReadAdaptive(reader, boundsInfo, sliceTimestamp, sliceDictionary, count);
            }
            else
            {
                sliceGeofences = ReadOrdinary(reader, sliceTimestamp, sliceDictionary, count);
            }

            return new GeofenceVisitSlice(sliceGeofences);
        }

        private static GeofenceVisitSliceDictionary ReadSliceDictionary(OlapReader reader)
        {
            var dictLength = reader.ReadCount();
            var geofenceCollection = new Dictionary<short, GeofenceInfo>(dictLength);
            // Keys are assigned 0, 1, 2 in read order, matching the indices the writer gave each
            // distinct Id in first-seen order.
            for (short i = 0; i < dictLength; i++)
            {
                var geofenceId = reader.ReadInt32();
                var geofenceName = reader.ReadString();
                // The type is not stored in the stream, so every entry is built as Unknown.
                geofenceCollection.Add(i,
                    new GeofenceInfo(geofenceId, geofenceName, GeofenceOlapType.Unknown));
            }
            return new GeofenceVisitSliceDictionary { GeofenceCollection = geofenceCollection };
        }

        private static GeofenceVisitSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            var minTimestamp = reader.ReadInt64();
            var maxTimestamp = reader.ReadInt64();
            return new GeofenceVisitSliceBoundsInfo { TimestampMinMs = minTimestamp, TimestampMaxMs = maxTimestamp };
        }

        private static GeofenceVisitSliceGeofence[] ReadAdaptive(OlapReader reader, GeofenceVisitSliceBoundsInfo boundsInfo, SliceTimestamp sliceTimestamp, GeofenceVisitSliceDictionary sliceDictionary, int count)
        {
            var geofences = new GeofenceVisitSliceGeofence[count];
            // The bounds come from the stream, so each value is decoded against the same min and
            // max the writer used.
            var timestampSerializationBound = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinMs, boundsInfo.TimestampMaxMs);
            for (var i = 0; i < count; i++)
            {
                short geofenceId;
                // Index width follows the number of geofence records, not the dictionary size: 255
                // or fewer records use one byte and more use two, the same rule the writer applies
                // to the same count.
                if (count <= byte.MaxValue)
                {
                    geofenceId = reader.ReadByte();
                }
                else
                {
                    geofenceId = reader.ReadInt16();
                }

                // The Dictionary indexer throws KeyNotFoundException for an index that was not in
                // the stored dictionary.
                var geofence = sliceDictionary.GeofenceCollection[geofenceId];
                var geofenceVisitCount = reader.ReadCount();

                var geofenceVisits = new GeofenceVisitSlicePeriod[geofenceVisitCount];
                for (var j = 0; j < geofenceVisitCount; j++)
                {
                    var periodBegin = sliceTimestamp + reader.ReadSliceTimeOffset();
                    var periodEnd = sliceTimestamp + reader.ReadSliceTimeOffset();
                    // Milliseconds are turned back into ticks, so sub-millisecond precision is
                    // lost and the Kind comes back Unspecified; for example, a stored 1234 becomes
                    // 12,340,000 ticks.
                    var visitTimestamp = new DateTime(reader.ReadInt64(timestampSerializationBound) * TimeSpan.TicksPerMillisecond);
                    geofenceVisits[j] = new GeofenceVisitSlicePeriod(visitTimestamp, new DateTimeRange(periodBegin, periodEnd));
                }
                geofences[i] = new GeofenceVisitSliceGeofence(geofence.GeofenceId, geofence.GeofenceName, geofenceVisits);
            }

            return geofences;
        }

        private static GeofenceVisitSliceGeofence[] ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp, GeofenceVisitSliceDictionary sliceDictionary, int count)
        {
            var geofences = new GeofenceVisitSliceGeofence[count];
            for (var i = 0; i < count; i++)
            {
                short geofenceId;
                if (count <= byte.MaxValue)
                {
                    geofenceId = reader.ReadByte();
                }
                else
                {
                    geofenceId = reader.ReadInt16();
                }

                var geofence = sliceDictionary.GeofenceCollection[geofenceId];
                var geofenceVisitCount = reader.ReadCount();

                var geofenceVisits = new GeofenceVisitSlicePeriod[geofenceVisitCount];
                for (var j = 0; j < geofenceVisitCount; j++)
                {
                    var periodBegin = sliceTimestamp + reader.ReadSliceTimeOffset();
                    var periodEnd = sliceTimestamp + reader.ReadSliceTimeOffset();
                    // The ordinary layout reads the DateTime directly, matching WriteOrdinary.
                    var visitTimestamp = reader.ReadDateTime();
                    geofenceVisits[j] = new GeofenceVisitSlicePeriod(visitTimestamp, new DateTimeRange(periodBegin, periodEnd));
                }
                geofences[i] = new GeofenceVisitSliceGeofence(geofence.GeofenceId, geofence.GeofenceName, geofenceVisits);
            }

            return geofences;
        }

        /// <summary>
        /// Maps each stored position to its geofence Id and Name so that records can resolve their
        /// index.
        /// </summary>
        private class GeofenceVisitSliceDictionary
        {
            public Dictionary<short, GeofenceInfo> GeofenceCollection;

            public Dictionary<GeofenceInfo, short> ReverseGeofenceCollection;
        }

        /// <summary>
        /// This struct is separate from the writer's nested struct of the same name; the two only
        /// have to agree on what goes into the stream.
        /// </summary>
        public struct GeofenceInfo
        {
            public readonly int GeofenceId;

            public readonly string GeofenceName;
            public readonly GeofenceOlapType GeofenceType;

            public GeofenceInfo(int geofenceId, string geofenceName, GeofenceOlapType geofenceType)
                : this()
            {
                GeofenceId = geofenceId;
                GeofenceName = geofenceName;
                GeofenceType = geofenceType;
            }
        }
    }
}
