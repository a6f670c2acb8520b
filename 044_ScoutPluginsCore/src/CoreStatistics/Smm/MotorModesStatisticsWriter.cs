/*
 * Writes motor modes statistics in the layout the reader expects: a nullable block holding the
 * period array, then the on, off, idle and active work durations as nullable values, in that
 * order.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Smm
{
    public class MotorModesStatisticsWriter : ICustomWriter<MotorModesStatistics>, ICustomWriter<IStatistics>
    {
        public void Write(SerializationStream stream, MotorModesStatistics data)
        {
            stream.WriteNullableClass(data, WriteStatistics);
        }

        private static void WriteStatistics(SerializationStream stream, MotorModesStatistics statistics)
        {
            // A null Periods array is written as empty, so after a round trip Periods is an empty
            // array, not null.
            stream.WriteArray(statistics.Periods ?? new MotorPeriod[0], WriteTrackPeriod);
            stream.WriteNullable(statistics.EngineOnDuration, stream.Write);
            stream.WriteNullable(statistics.EngineOffDuration, stream.Write);
            stream.WriteNullable(statistics.EngineIdleDuration, stream.Write);
            stream.WriteNullable(statistics.EngineActiveWorkDuration, stream.Write);
        }

        private static void WriteTrackPeriod(SerializationStream stream, MotorPeriod period)
        {
            // The period type is stored as a single byte, and the reader casts it back to the
            // enum.
            stream.Write((Byte)period.PeriodType);
            stream.Write(period.Period);
            stream.WriteNullableBoolean(period.IsEngineOn);
            stream.WriteNullableBoolean(period.IsActiveWork);
        }

        public void Write(SerializationStream stream, IStatistics data)
        {
            // `as` yields null for any other IStatistics type.
            Write(stream, data as MotorModesStatistics);
        }
    }
}
