/*
 * Reads a motor-period slice from the version-1 layout that the Obsolete
 * TrackMotorPeriodSliceWriter produces: a version byte, an optional initial period written in
 * full, then a length-prefixed run of periods. Only the first period in the run carries its begin
 * time; each later period begins where the previous part ended. Each part end is stored as an
 * offset from the slice timestamp. The four nullable motor flags follow each period's type byte in
 * an order that must match the writer.
 */
using System;
using System.Web;
using Scout.Infrastructure;
using Scout.Plugins.Core.Olap.Core.Tracks;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriods.Serialization.Obsolete
{
    public class TrackMotorPeriodSliceReader
    {
        public TrackMotorPeriodSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
                return null;

            var version = reader.ReadByte();
            // Any version byte other than the writer's constant throws instead of misreading the
            // following fields.
            if (version != TrackMotorPeriodSliceWriter.Version)
                throw new System.Runtime.Serialization.SerializationException();

            TrackMotorPeriodSlicePeriod initialPeriod;
            if (reader.ReadBoolean())
            {
                var periodBegin = reader.ReadDateTime();
                var partBeginUtc = reader.ReadDateTime();
                var partEndUtc = reader.ReadDateTime();
                initialPeriod = new TrackMotorPeriodSlicePeriod((TrackMotorPeriodOlapType) reader.ReadByte(), periodBegin, new DateTimeRange(partBeginUtc, partEndUtc));
                ReadPeriodData(reader, initialPeriod);
            }
            else
            {
                initialPeriod = null;
            }

            var periods = new TrackMotorPeriodSlicePeriod[reader.ReadLength()];
            for (int i = 0; i < periods.Length; ++i)
            {
                DateTime periodBeginUtc, partBeginUtc;
                if (i == 0)
                {
                    periodBeginUtc = reader.ReadDateTime();
                    // The first part is clipped to the slice range: a period that began at 09:50
                    // in a slice starting at 10:00 keeps BeginTimeUtc 09:50 but gets a part
                    // starting at 10:00.
                    partBeginUtc = periodBeginUtc > sliceTimestamp.Range.Begin ? periodBeginUtc : sliceTimestamp.Range.Begin;
                }
                else
                {
                    // Later periods are contiguous: both the part begin and the period begin take
                    // the previous part end, so gaps between periods cannot be represented.
                    partBeginUtc = periods[i - 1].PartRangeUtc.End;
                    periodBeginUtc = partBeginUtc;
                }
                // The part end is rebuilt by adding the stored offset to the slice timestamp,
                // reversing the writer's subtraction.
                var partEndUtc = sliceTimestamp + reader.ReadSliceTimeOffset();
                var period = new TrackMotorPeriodSlicePeriod((TrackMotorPeriodOlapType) reader.ReadByte(), periodBeginUtc, new DateTimeRange(partBeginUtc, partEndUtc));
                ReadPeriodData(reader, period);
                periods[i] = period;
            }
            return new TrackMotorPeriodSlice(initialPeriod, periods);
        }

        /// <summary>
        /// Reads the four flags in the order WritePeriodData emits them and then assigns them to
        /// the period.
        /// </summary>
        private static void ReadPeriodData(OlapReader reader, TrackMotorPeriodSlicePeriod period)
        {
            var motorOn = reader.ReadNullableBoolean();
            var motorIdle = reader.ReadNullableBoolean();
            var workload = reader.ReadNullableBoolean();
            var addConsumption = reader.ReadNullableBoolean();

            period.IsMotorOn = motorOn;
            period.IsMotorIdle = motorIdle;
            period.IsWorkload = workload;
            period.IsAdditionalConsumption = addConsumption;
        }
    }
}
