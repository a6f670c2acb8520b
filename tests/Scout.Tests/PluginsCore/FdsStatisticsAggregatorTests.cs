using System;
using Scout.Plugins.Core.CoreStatistics.Fds;
using Scout.Plugins.Core.Statistics;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Fuel statistics of consecutive periods joined by FdsStatisticsAggregator.
    /// </summary>
    public class FdsStatisticsAggregatorTests
    {
        private static readonly DateTime T0 = new DateTime(2026, 5, 1, 0, 0, 0, DateTimeKind.Utc);

        private static FdsStatistics Period(DateTime? engineOn, DateTime? engineOff) =>
            new FdsStatistics { UnitData = new FdsUnitStatisticData { UnitId = 3, EngineOnTime = engineOn, EngineOffTime = engineOff } };

        private static FdsUnitStatisticData Aggregate(params IStatistics[] chunks) =>
            ((FdsStatistics)new FdsStatisticsAggregator().Aggregate(chunks)).UnitData;

        [Fact]
        public void EngineOnTime_ComesFromTheLaterPeriodWhenTheEarlierHasNone()
        {
            var joined = Aggregate(Period(null, null), Period(T0.AddHours(30), T0.AddHours(34)));

            Assert.Equal(T0.AddHours(30), joined.EngineOnTime);
        }

        [Fact]
        public void EngineOffTime_ComesFromTheEarlierPeriodWhenTheLaterHasNone()
        {
            var joined = Aggregate(Period(T0.AddHours(6), T0.AddHours(9)), Period(null, null));

            Assert.Equal(T0.AddHours(9), joined.EngineOffTime);
        }
    }
}
