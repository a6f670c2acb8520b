/*
 * Reads motor modes statistics in the exact layout the writer produces: a nullable block holding
 * the period array, then the on, off, idle and active work durations as nullable TimeSpans, in
 * that order. Each period is a type byte, a date-time range and two nullable booleans. The field
 * order must match the writer's order, which differs from the property declaration order.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Smm
{
    public class MotorModesStatisticsReader : ICustomReader<MotorModesStatistics>, ICustomReader<IStatistics>
    {
        public MotorModesStatistics Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStatistics);
        }

        private static MotorModesStatistics ReadStatistics(DeserializationStream stream)
        {
            var periods = stream.ReadArray(ReadPeriod);
            var engineOnDuration = stream.ReadNullable(stream.ReadTimeSpan);
            var engineOffDuration = stream.ReadNullable(stream.ReadTimeSpan);
            var engineIdleDuration = stream.ReadNullable(stream.ReadTimeSpan);
            var engineActiveWorkDuration = stream.ReadNullable(stream.ReadTimeSpan);

            return new MotorModesStatistics
            {
                Periods = periods,
                EngineOnDuration = engineOnDuration,
                EngineOffDuration = engineOffDuration,
                EngineIdleDuration = engineIdleDuration,
                EngineActiveWorkDuration = engineActiveWorkDuration
            };
        }
        
        private static MotorPeriod ReadPeriod(DeserializationStream stream)
        {
            // The byte is cast to MotorPeriodType without a range check, so an unknown byte yields
            // an undefined enum value.
            var periodType = stream.ReadByte();
            var dateTimeRange = stream.ReadDateTimeRange();
            var isEngineOnCalculated = stream.ReadNullableBoolean();
            var isActiveWork = stream.ReadNullableBoolean();

            return new MotorPeriod((MotorPeriodType)periodType, dateTimeRange, isEngineOnCalculated, isActiveWork);
        }

        /// <summary>
        /// The explicit interface member delegates to the typed Read, so both views return the same
        /// result.
        /// </summary>
        IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }
    }
}
