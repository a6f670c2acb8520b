/*
 * Decodes the version-1 obsolete layout of a track speed slice. The layout is a version byte, an
 * optional initial point stored in full, then a length and that many points. Each point is a
 * timestamp offset from the slice timestamp, a speed as a double and an open flag. The result is a
 * TrackSpeedSlice over the list that was read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed.Serialization.Obsolete 
{
    internal class TrackSpeedSliceReader
    {
        public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
                return null;

            // Any first byte other than 1 throws before the rest is read.
            if (reader.ReadByte() != 1)
                throw new SerializationException();

            TrackSpeedSlicePoint? initialPoint = null;
            if (reader.ReadBoolean())
            {
                var timestampUtc = reader.ReadDateTime();
                var speedKmh = reader.ReadDouble();
                var isOpenned = reader.ReadBoolean();
                initialPoint = new TrackSpeedSlicePoint(timestampUtc, speedKmh, isOpenned);
            }

            // A length of 0 yields an empty list, never null.
            var count = reader.ReadLength();
            var points = new List<TrackSpeedSlicePoint>(count);
            for (var i = 0; i < count; i++)
            {
                // Offsets are added to the caller's slice timestamp, so the same timestamp used
                // when writing must be passed here.
                var timestampUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
                var speedKmh = reader.ReadDouble();
                var isOpenned = reader.ReadBoolean();
                var point = new TrackSpeedSlicePoint(timestampUtc, speedKmh, isOpenned);

                points.Add(point);
            }

            return new TrackSpeedSlice(initialPoint, points);
        }
    }
}
