/*
 * Writes the version-1 track mileage slice format that TrackMileageSliceReader in the same
 * namespace reads back: a version byte, then the movement points group and the break points group.
 * Each group is a presence flag with an optional initial point stored in full, then a length and
 * one record per point holding an offset timestamp, the mileage and the open flag.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage.Serialization.Obsolete
{
    public class TrackMileageSliceWriter
    {
        private const byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMileageSlice slice)
        {
            // With no writer nothing is written, not even the version.
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);

            // A null slice is written as two empty groups, so the output is still a complete
            // record the reader can parse.
            if (slice == null)
            {
                slice = new TrackMileageSlice(null, new TrackMileageSlicePoint[0], null, new TrackMileageSlicePoint[0]);
            }

            WritePoints(writer, sliceTimestamp, slice.InitialMovementPoint, slice.MovementPoints);
            WritePoints(writer, sliceTimestamp, slice.InitialBreakPoint, slice.BreakPoints);
        }

        private static void WritePoints(OlapWriter writer, SliceTimestamp sliceTimestamp,
            TrackMileageSlicePoint? initialPoint, IReadOnlyList<TrackMileageSlicePoint> points)
        {
            writer.WriteBoolean(initialPoint != null);
            if (initialPoint != null)
            {
                writer.WriteDateTime(initialPoint.Value.TimestampUtc);
                writer.WriteDouble(initialPoint.Value.TotalMileageKm);
                writer.WriteBoolean(initialPoint.Value.IsOpenned);
            }

            // A null list is written as length 0, which reads back as an empty array.
            if (points == null)
            {
                writer.WriteLength(0);
            }
            else
            {
                writer.WriteLength(points.Count);
                foreach (var point in points)
                {
                    // Timestamps are stored relative to the slice timestamp.
                    writer.WriteSliceTimeOffset(point.TimestampUtc - sliceTimestamp);
                    writer.WriteDouble(point.TotalMileageKm);
                    writer.WriteBoolean(point.IsOpenned);
                }
            }
        }
    }
}
