/*
 * Writes macro period slices in the standard layout as version 2: a version byte, an optional
 * initial period with three absolute times and its location, then a count and the chain of
 * periods. Of the listed periods, only the first one's BeginTimeUtc is written. Each period then
 * stores its end as an offset from the slice timestamp, its type byte and its location.
 */
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMacroPeriods.Serialization.Standard
{
    public class TrackMacroPeriodSliceWriter
    {
        private static readonly byte Version = 2;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMacroPeriodSlice data)
        {
            // A null writer or a null slice writes nothing at all, not even the version byte, so
            // there is nothing for a reader to parse.
            if (writer == null || data == null)
                return;

            writer.WriteByte(Version);

            var initialPeriod = data.InitialPeriod;
            var periods = data.Periods;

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

            if (periods == null || periods.Count == 0)
            {
                writer.WriteCount(0);
                return;
            }

            writer.WriteCount(periods.Count);
            
            // Used so the first period's start is written once, ahead of its end offset.
            var isFirstTime = true;

            foreach (var period in periods)
            {
                if (isFirstTime)
                {
                    writer.WriteDateTime(period.BeginTimeUtc);
                    isFirstTime = false;
                }

                writer.WriteSliceTimeOffset(period.PartRangeUtc.End - sliceTimestamp);
                writer.WriteByte((byte)period.PeriodType);
                writer.WriteDouble(period.FirstLocation.Location.Latitude);
                writer.WriteDouble(period.FirstLocation.Location.Longitude);
                // An altitude flag precedes the optional altitude value so the reader knows
                // whether to read it.
                writer.WriteBoolean(period.FirstLocation.AltitudeM.HasValue);
                if (period.FirstLocation.AltitudeM.HasValue)
                    writer.WriteDouble(period.FirstLocation.AltitudeM.Value);
            }
        }
    }
}
