/*
 * Encodes a geofence-visit slice in the Standard layout decoded by the Standard reader. Write
 * first records the version and geofence count. It then builds and writes a dictionary of distinct
 * geofences keyed by Id, so each record names its geofence by a small index. Slices with more than
 * five geofences also carry minimum and maximum visit timestamps in milliseconds and write each
 * visit timestamp as a bounded integer; smaller slices write full DateTime values.
 * CreateSliceDictionary must run before either record writer, because both look up indices in its
 * reverse map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.Core.Geofences;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.GeofenceVisits.Serialization.Standard
{
    public class GeofenceVisitSliceWriter
    {
        private static readonly byte Version = 1;
        /// <summary>
        /// Must equal the reader's constant; for example, five geofences use the ordinary layout
        /// and six use the adaptive one.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;
        
        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, GeofenceVisitSlice slice)
        {
            // A null writer or slice produces no bytes at all, not even the version byte. A
            // non-null slice must have a non-null Geofences list.
            if (writer == null || slice == null)
            {
                return;
            }

            writer.WriteByte(Version);
            writer.WriteCount(slice.Geofences.Count);
            // Zero geofences end the payload here; on a count of 0 the reader returns an empty
            // slice without reading further.
            if (slice.Geofences.Count == 0)
            {
                return;
            }

            // The dictionary is written before the records because the reader needs it to resolve
            // their indices.
            var sliceDictionary = CreateSliceDictionary(slice);
            WriteSliceDictionary(writer, sliceDictionary);

            if (slice.Geofences.Count > AdaptiveWriteMinPointsRequiered)
            {
                var boundsInfo = CreateBoundsInfo(slice.Geofences);
                WriteBoundsInfo(writer, boundsInfo);
                WriteAdaptive(writer, boundsInfo,sliceDictionary, sliceTimestamp, slice.Geofences);
            }
            else
            {
                WriteOrdinary(writer, sliceDictionary, sliceTimestamp, slice.Geofences);
            }
        }

        private static GeofenceVisitSliceDictionary CreateSliceDictionary(GeofenceVisitSlice slice)
        {
            // The comparer makes Id alone the key, so two entries with Id 7 but different Names
            // share one index, and the first Name seen is the one written.
            var reverseGeofenceCollection = new Dictionary<GeofenceInfo, short>(new GeofenceComparer());
            // Starting at -1 gives the first distinct geofence index 0, so indices run densely
            // from 0 to n-1 in first-seen order.
            short index = -1;

            foreach (var geofence in slice.Geofences)
            {
                var geofenceInfo = new GeofenceInfo(geofence.Id, geofence.Name, GeofenceOlapType.Unknown);

                if (reverseGeofenceCollection.ContainsKey(geofenceInfo))
                    continue;

                index++;
                reverseGeofenceCollection.Add(geofenceInfo, index);
            }

            // The forward map is built from the reverse map, so both describe the same index
            // assignment.
            var geofenceCollection = new Dictionary<short, GeofenceInfo>(reverseGeofenceCollection.Count);
            foreach (var pair in reverseGeofenceCollection)
            {
                geofenceCollection[pair.Value] = pair.Key;
            }
            return new GeofenceVisitSliceDictionary { GeofenceCollection = geofenceCollection, ReverseGeofenceCollection = reverseGeofenceCollection };
        }

        private static void WriteSliceDictionary(OlapWriter writer, GeofenceVisitSliceDictionary sliceDictionary)
        {
            // Entries are placed into an array by index so they are written in order 0, 1, 2,
            // which is the order in which the reader numbers them; Dictionary enumeration order
            // alone does not fix this.
            var geofences = new GeofenceInfo[sliceDictionary.GeofenceCollection.Count];
            foreach (var pair in sliceDictionary.GeofenceCollection)
            {
                geofences[pair.Key] = pair.Value;
            }

            writer.WriteCount(geofences.Length);
            foreach (var g in geofences)
            {
                writer.WriteInt32(g.GeofenceId);
                writer.WriteString(g.GeofenceName);
            }
        }

        /// <summary>
        /// Scans every visit's BeginTimeUtc ticks for the extremes, then converts both to
        /// milliseconds by integer division; for example, ticks 25,000 and 105,000 give bounds 2
        /// and 10.
        /// </summary>
        private static GeofenceVisitSliceBoundsInfo CreateBoundsInfo(IReadOnlyList<GeofenceVisitSliceGeofence> geofences)
        {
            long? min = null;
            long? max = null;
            foreach (var geofence in geofences)
            {
                foreach (var visit in geofence.Visits)
                {
                    if (min == null || min > visit.BeginTimeUtc.Ticks)
                    {
                        min = visit.BeginTimeUtc.Ticks;
                    }

                    if (max == null || max < visit.BeginTimeUtc.Ticks)
                    {
                        max = visit.BeginTimeUtc.Ticks;
                    }
                }
            }
            // When no geofence has any visit, both bounds fall back to 0.
            return new GeofenceVisitSliceBoundsInfo { TimestampMinMs = min.HasValue ? min.Value / TimeSpan.TicksPerMillisecond : 0, TimestampMaxMs = max.HasValue ? max.Value / TimeSpan.TicksPerMillisecond : 0 };
        }

        private static void WriteBoundsInfo(OlapWriter writer, GeofenceVisitSliceBoundsInfo boundsInfo)
        {
            writer.WriteInt64(boundsInfo.TimestampMinMs);
            writer.WriteInt64(boundsInfo.TimestampMaxMs);
        }

        private static void WriteAdaptive(OlapWriter writer, GeofenceVisitSliceBoundsInfo boundsInfo, GeofenceVisitSliceDictionary sliceDictionary, SliceTimestamp sliceTimestamp, IReadOnlyList<GeofenceVisitSliceGeofence> geofences)
        {
            // The reader rebuilds these bounds from the values written just before, so both sides
            // encode against the same range.
            var timestampSerializationBound = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinMs, boundsInfo.TimestampMaxMs);

            foreach (var geofence in geofences)
            {
                // Index width depends on the number of geofence records, as in the reader. With at
                // most 255 records there are at most 255 distinct geofences, so the largest index,
                // 254, fits the byte cast.
                if (geofences.Count <= byte.MaxValue)
                {
                    // The lookup key carries the Name, but the comparer matches on Id only.
                    writer.WriteByte((byte)sliceDictionary.ReverseGeofenceCollection[new GeofenceInfo(geofence.Id, geofence.Name, GeofenceOlapType.Unknown)]);
                }
                else
                {
                    writer.WriteInt16(sliceDictionary.ReverseGeofenceCollection[new GeofenceInfo(geofence.Id, geofence.Name, GeofenceOlapType.Unknown)]);
                }

                writer.WriteCount(geofence.Visits.Count);
                foreach (var geofenceVisit in geofence.Visits)
                {
                    writer.WriteSliceTimeOffset(geofenceVisit.PartRangeUtc.Begin - sliceTimestamp);
                    writer.WriteSliceTimeOffset(geofenceVisit.PartRangeUtc.End - sliceTimestamp);
                    // Ticks are truncated to whole milliseconds; for example, 12,345,678 ticks are
                    // written as 1234.
                    writer.WriteInt64(geofenceVisit.BeginTimeUtc.Ticks / TimeSpan.TicksPerMillisecond, timestampSerializationBound);
                }
            }
        }

        private static void WriteOrdinary(OlapWriter writer, GeofenceVisitSliceDictionary sliceDictionary, SliceTimestamp sliceTimestamp, IReadOnlyList<GeofenceVisitSliceGeofence> geofences)
        {
            foreach (var geofence in geofences)
            {
                if (geofences.Count <= byte.MaxValue)
                {
                    writer.WriteByte((byte)sliceDictionary.ReverseGeofenceCollection[new GeofenceInfo(geofence.Id, geofence.Name, GeofenceOlapType.Unknown)]);
                }
                else
                {
                    writer.WriteInt16(sliceDictionary.ReverseGeofenceCollection[new GeofenceInfo(geofence.Id, geofence.Name, GeofenceOlapType.Unknown)]);
                }

                writer.WriteCount(geofence.Visits.Count);
                foreach (var geofenceVisit in geofence.Visits)
                {
                    writer.WriteSliceTimeOffset(geofenceVisit.PartRangeUtc.Begin - sliceTimestamp);
                    writer.WriteSliceTimeOffset(geofenceVisit.PartRangeUtc.End - sliceTimestamp);
                    // Ordinary records write the DateTime itself rather than a millisecond count.
                    writer.WriteDateTime(geofenceVisit.BeginTimeUtc);
                }
            }
        }

        private class GeofenceComparer : IEqualityComparer<GeofenceInfo>
        {
            public bool Equals(GeofenceInfo x, GeofenceInfo y)
            {
                // Equality uses only GeofenceId; Name and GeofenceType are ignored.
                return x.GeofenceId == y.GeofenceId;
            }

            public int GetHashCode(GeofenceInfo obj)
            {
                // The hash is the Id itself, which stays consistent with Equals.
                return obj.GeofenceId;
            }
        }

        private class GeofenceVisitSliceDictionary
        {
            public Dictionary<short, GeofenceInfo> GeofenceCollection;

            public Dictionary<GeofenceInfo, short> ReverseGeofenceCollection;
        }

        /// <summary>
        /// This struct is separate from the reader's nested struct of the same name; only the
        /// written fields must agree between the two.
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
