using System;
using Scout.Infrastructure;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.CoreStatistics.Stpm;
using Scout.Plugins.Core.Statistics;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Track period mileage statistics of consecutive chunks joined by
    /// TrackPeriodsMileageStatisticsAggregator.
    /// </summary>
    public class TrackPeriodsMileageStatisticsAggregatorTests
    {
        private static readonly DateTime T0 = new DateTime(2026, 5, 1, 0, 0, 0, DateTimeKind.Utc);

        private static TrackPeriodsMileageStatistics Chunk(params TrackPeriodMileage[] periods) =>
            new TrackPeriodsMileageStatistics { Periods = periods };

        private static TrackPeriodMileage Movement(int fromHour, int toHour) =>
            new TrackPeriodMileage(TrackPeriodType.Movement, new DateTimeRange(T0.AddHours(fromHour), T0.AddHours(toHour)));

        [Fact]
        public void ChunkWithoutPeriods_LeavesNoEmptyPeriodAtTheEnd()
        {
            var joined = (TrackPeriodsMileageStatistics)new TrackPeriodsMileageStatisticsAggregator().Aggregate(
                new IStatistics[] { Chunk(Movement(0, 1)), Chunk(), Chunk(Movement(2, 3)) });

            Assert.Equal(new[] { Movement(0, 1).Period, Movement(2, 3).Period }, Array.ConvertAll(joined.Periods, p => p.Period));
        }
    }
}
