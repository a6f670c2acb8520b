/*
 * Writes a motor-period slice in the version-1 layout that the Obsolete reader expects. A null
 * slice is written as an empty one, so the output still carries the version byte, an
 * absent-initial flag and a zero length. Periods store only their part end, as an offset from the
 * slice timestamp, plus their type and flags; only the first period also stores its begin, because
 * the reader derives the other begins from the previous end.
 */
using System.Linq;
using System.Web;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods.Serialization.Obsolete
{
    public class TrackMotorPeriodSliceWriter
    {
        /// <summary>
        /// The Obsolete reader compares against this constant, and any other value makes it throw.
        /// </summary>
        internal const byte Version = 1;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMotorPeriodSlice slice)
        {
            if (writer == null)
                return;

            writer.WriteByte(Version);

            if (slice == null)
                slice = new TrackMotorPeriodSlice(null, new TrackMotorPeriodSlicePeriod[0]);

            writer.WriteBoolean(slice.InitialPeriod != null);
            if (slice.InitialPeriod != null)
            {
                writer.WriteDateTime(slice.InitialPeriod.BeginTimeUtc);
                writer.WriteDateTime(slice.InitialPeriod.PartRangeUtc.Begin);
                writer.WriteDateTime(slice.InitialPeriod.PartRangeUtc.End);
                writer.WriteByte((byte) slice.InitialPeriod.PeriodType);
                WritePeriodData(writer, slice.InitialPeriod);
            }

            var periods = slice.Periods;
            writer.WriteLength(periods.Count);

            var i = 0;
            foreach (var period in periods)
            {
                // A later period's own BeginTimeUtc is dropped here and is read back as the
                // previous part end.
                if (i == 0)
                    writer.WriteDateTime(period.BeginTimeUtc);
                writer.WriteSliceTimeOffset(period.PartRangeUtc.End - sliceTimestamp);
                writer.WriteByte((byte) period.PeriodType);
                WritePeriodData(writer, period);
                ++i;
            }
        }

        /// <summary>
        /// The flag order is part of the format and must match ReadPeriodData.
        /// </summary>
        private static void WritePeriodData(OlapWriter writer, TrackMotorPeriodSlicePeriod period)
        {
            writer.WriteNullableBoolean(period.IsMotorOn);
            writer.WriteNullableBoolean(period.IsMotorIdle);
            writer.WriteNullableBoolean(period.IsWorkload);
            writer.WriteNullableBoolean(period.IsAdditionalConsumption);
        }
    }
}
