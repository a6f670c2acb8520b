/*
 * Writes macro period slices in the older layout, always as version 2, in the same field order the
 * older reader expects. The initial period is written with three absolute times. For the listed
 * periods, only the first one's BeginTimeUtc is stored; each period then gets an end offset from
 * the slice timestamp, its type byte and its location.
 */
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMacroPeriods.Serialization.Obsolete
{
    public class TrackMacroPeriodSliceWriter
    {
        private const byte Version = 2;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMacroPeriodSlice slice)
        {
            if (writer == null)
                return;

            writer.WriteByte(Version);

            // A null slice is written as an empty one, so the stream still holds the version byte,
            // a false initial flag and a zero length.
            if (slice == null)
                slice = new TrackMacroPeriodSlice(
                    null,
                    new TrackMacroPeriodSlicePeriod[]{});

            var initialPeriod = slice.InitialPeriod;
            var periods = slice.Periods;

            writer.WriteBoolean(initialPeriod != null);

            if (initialPeriod != null)
            {
                writer.WriteDateTime(initialPeriod.BeginTimeUtc);
                writer.WriteDateTime(initialPeriod.PartRangeUtc.Begin);
                writer.WriteDateTime(initialPeriod.PartRangeUtc.End);
                writer.WriteByte((byte)initialPeriod.PeriodType);
                writer.WriteDouble(initialPeriod.FirstLocation.Location.Latitude);
                writer.WriteDouble(initialPeriod.FirstLocation.Location.Longitude);
                writer.WriteBoolean(initialPeriod.FirstLocation.AltitudeM.HasValue);
                if (initialPeriod.FirstLocation.AltitudeM.HasValue)
                    writer.WriteDouble(initialPeriod.FirstLocation.AltitudeM.Value);

            }

            // An empty or null list writes a zero length and nothing more.
            if (periods == null || periods.Count == 0)
            {
                writer.WriteLength(0);
                return;
            }

            writer.WriteLength(periods.Count);
            
            var i = 0;

            foreach (var period in periods)
            {
                if (i == 0)
                {
                    writer.WriteDateTime(period.BeginTimeUtc);
                }

                // Range starts are not written; the reader rebuilds each one from the previous end
                // or, for the first, from BeginTimeUtc clamped to the slice range.
                writer.WriteSliceTimeOffset(period.PartRangeUtc.End - sliceTimestamp);
                writer.WriteByte((byte)period.PeriodType);
                writer.WriteDouble(period.FirstLocation.Location.Latitude);
                writer.WriteDouble(period.FirstLocation.Location.Longitude);
                writer.WriteBoolean(period.FirstLocation.AltitudeM.HasValue);
                if (period.FirstLocation.AltitudeM.HasValue)
                    writer.WriteDouble(period.FirstLocation.AltitudeM.Value);

                i++;
            }
        }
    }
}
