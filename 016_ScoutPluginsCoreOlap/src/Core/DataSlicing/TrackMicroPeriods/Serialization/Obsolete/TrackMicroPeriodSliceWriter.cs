/*
 * Encodes a micro-period slice as version 2 of the older layout, which the obsolete reader's
 * ReadV2 decodes: a version byte, an optional initial period with full timestamps, then a counted
 * list of periods. In the list only the first period's begin time is written, and each period
 * keeps just its part end as an offset from the slice timestamp. The reader rebuilds each begin
 * and part begin from the neighbouring periods. A null slice is written as an empty one; a null
 * writer writes nothing.
 */
using System;
using Scout.Infrastructure;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMicroPeriods.Serialization.Obsolete
{
    /// <summary>
    /// из-за кривого описания сериализации в дополнение и наличии разных реализаций сохранения/чтения (5 шт.)
    /// версия во-первых, на случай добавления доп. версий (указ. вручную), во-вторых для защиты от случайного
    /// чтения другими реализациями сериализации (по умолчанию то сводится к миграции кода)
    /// </summary>
    public class TrackMicroPeriodSliceWriter
    {
        /// <summary>
        /// Must stay 2 while altitude flags are written, because the reader's version 1 path reads
        /// no altitude and would fall out of step.
        /// </summary>
        private const byte Version = 2; 

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMicroPeriodSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);

            if (slice == null)
            {
                // The empty substitute produces a version byte, a false initial flag and a zero
                // length, which the reader turns into a null initial period and an empty array.
                slice = new TrackMicroPeriodSlice(null, new TrackMicroPeriodSlicePeriod[0]);
            }

            var initialPeriod = slice.InitialPeriod;
            var periods = slice.Periods;

            writer.WriteBoolean(initialPeriod != null);
            if (initialPeriod != null)
            {
                writer.WriteDateTime(initialPeriod.BeginTimeUtc);
                writer.WriteDateTime(initialPeriod.PartRangeUtc.Begin);
                writer.WriteDateTime(initialPeriod.PartRangeUtc.End);

                writer.WriteByte((byte) initialPeriod.PeriodType);

                writer.WriteDouble(initialPeriod.FirstLocation.Location.Latitude);
                writer.WriteDouble(initialPeriod.FirstLocation.Location.Longitude);
                writer.WriteBoolean(initialPeriod.FirstLocation.AltitudeM.HasValue);
                if (initialPeriod.FirstLocation.AltitudeM.HasValue)
                {
                    writer.WriteDouble(initialPeriod.FirstLocation.AltitudeM.Value);
                }
            }

            // A null or empty list still writes a zero length so the reader always finds one.
            if (periods == null || periods.Count == 0)
            {
                writer.WriteLength(0);
                return;
            }

            writer.WriteLength(periods.Count);
            var index = 0;
            foreach (var period in periods)
            {
                if (index == 0)
                {
                    // Only the first begin is stored; the reader sets each later begin to the
                    // previous part end, so a later period's own BeginTimeUtc is not kept.
                    writer.WriteDateTime(period.BeginTimeUtc);
                }

                // The offset is the part end minus the slice timestamp; the reader adds the same
                // timestamp back, so both sides must use the same one.
                writer.WriteSliceTimeOffset(period.PartRangeUtc.End - sliceTimestamp);

                writer.WriteByte((byte) period.PeriodType);

                writer.WriteDouble(period.FirstLocation.Location.Latitude);
                writer.WriteDouble(period.FirstLocation.Location.Longitude);
                writer.WriteBoolean(period.FirstLocation.AltitudeM.HasValue);
                if (period.FirstLocation.AltitudeM.HasValue)
                {
                    writer.WriteDouble(period.FirstLocation.AltitudeM.Value);
                }

                ++index;
            }
        }
    }
}
