using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Prr;
using Scout.Plugins.Core.CoreStatistics.Sfce;
using Scout.Plugins.Core.CoreStatistics.Smm;
using Scout.Plugins.Core.CoreStatistics.Smpm;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// A long period's statistics come back in chunks; the aggregator registered for the
    /// statistics type joins them into one result.
    /// </summary>
    public class StatisticsAggregationTests
    {
        static StatisticsAggregationTests()
        {
            // As the core module registers them on start.
            StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.TrackPeriods, new TrackPeriodsStatisticsAggregator());
            StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.FuelConsumptionEstimate, new FuelConsumptionEstimateAggregator());
        }

        private static readonly DateTime T0 = new DateTime(2026, 5, 1, 0, 0, 0, DateTimeKind.Utc);

        private static TrackPeriod Period(TrackPeriodType type, int fromHour, int toHour) =>
            new TrackPeriod(type, new DateTimeRange(T0.AddHours(fromHour), T0.AddHours(toHour)));

        private static IStatistics Aggregate(Guid statisticsType, params IStatistics[] chunks) =>
            StatisticsAggregationController.Instance.GetAggregator(statisticsType).Aggregate(chunks);

        [Fact]
        public void TrackPeriodsSplitByChunkEdgesAreJoined()
        {
            const TrackPeriodType m = TrackPeriodType.Movement, p = TrackPeriodType.Parking;

            var joined = (TrackPeriodsStatistics)Aggregate(CoreStatisticsId.TrackPeriods,
                new TrackPeriodsStatistics(new[] { Period(p, 0, 1), Period(m, 1, 2) }, new[] { new TrackRecoil(new DateTimeRange(T0, T0.AddHours(2))) }),
                new TrackPeriodsStatistics(new[] { Period(m, 2, 3) }, new[] { new TrackRecoil(new DateTimeRange(T0.AddHours(2), T0.AddHours(3))) }),
                null,
                new TrackPeriodsStatistics(new[] { Period(m, 3, 4), Period(p, 4, 5) }, new[] { new TrackRecoil(new DateTimeRange(T0.AddHours(4), T0.AddHours(5))) }));

            Assert.Equal(new[] { Period(p, 0, 1), Period(m, 1, 4), Period(p, 4, 5) }, joined.Periods);
            Assert.Equal(new[] { new DateTimeRange(T0, T0.AddHours(3)), new DateTimeRange(T0.AddHours(4), T0.AddHours(5)) }, joined.Recoils.Select(r => r.Period));
        }

        [Fact]
        public void ZeroLengthMarkersAtAChunkEdgeAreDropped()
        {
            const TrackPeriodType m = TrackPeriodType.Movement, p = TrackPeriodType.Parking;

            var joined = (TrackPeriodsStatistics)Aggregate(CoreStatisticsId.TrackPeriods,
                new TrackPeriodsStatistics(new[] { Period(p, 0, 1), Period(m, 1, 2), Period(p, 2, 2) }, null),
                new TrackPeriodsStatistics(new[] { Period(m, 2, 2), Period(p, 2, 3), Period(m, 3, 4) }, null));

            Assert.Equal(new[] { Period(p, 0, 1), Period(m, 1, 2), Period(p, 2, 3), Period(m, 3, 4) }, joined.Periods);
            Assert.Empty(joined.Recoils);
        }

        [Fact]
        public void FuelEstimatesAreSummedUnknownStaysApartFromZeroAndTheFirstRateIsKept()
        {
            var total = (FuelConsumptionEstimateStatistics)Aggregate(CoreStatisticsId.FuelConsumptionEstimate,
                new FuelConsumptionEstimateStatistics { MileageKm = 10.1234, MovementEstimateL = 2.0004, MovementRateLPer100Km = 20, EngineIdleDuration = TimeSpan.FromMinutes(30), TotalConsumptionEstimateL = 3 },
                new FuelConsumptionEstimateStatistics { MileageKm = 5, MovementEstimateL = 1, MovementRateLPer100Km = 25, EngineIdleDuration = TimeSpan.FromMinutes(15), TotalConsumptionEstimateL = 1.5 });

            Assert.Equal(15.123, total.MileageKm);
            Assert.Equal(3, total.MovementEstimateL);
            Assert.Equal(20, total.MovementRateLPer100Km);
            Assert.Equal(TimeSpan.FromMinutes(45), total.EngineIdleDuration);
            Assert.Equal(4.5, total.TotalConsumptionEstimateL);
            Assert.Null(total.EngineIdleEstimateL);
            Assert.Null(total.EngineActiveWorkDuration);
        }

        [Fact]
        public void PrrChunksKeepTheRecordsOfEveryChunk()
        {
            var joined = (PrrStatistics)new PrrStatisticsAggregator().Aggregate(new IStatistics[]
            {
                new PrrStatistics(new[] { new PrrStatisticOnRoad { RoadName = "M1", Mileage = 10, Cost = 5 } }, new[] { new PrrStatisticOnUnit { UnitId = 7, Mileage = 10 } }, true),
                new PrrStatistics(new[] { new PrrStatisticOnRoad { RoadName = "M2", Mileage = 20, Cost = 8 } }, new PrrStatisticOnUnit[0], false),
            });

            Assert.Equal(new[] { "M1", "M2" }, joined.PrrStatisticOnRoad.Select(r => r.RoadName));
            Assert.Equal(new[] { 7 }, joined.PrrStatisticOnUnit.Select(u => u.UnitId));
            Assert.True(joined.HasData);
        }

        [Fact]
        public void MotorPeriodMileagesAreNotJoinedAcrossAnEmptyChunk()
        {
            var first = new MotorPeriodMileage(MotorPeriodType.Movement, new DateTimeRange(T0, T0.AddHours(1)), 10);
            var last = new MotorPeriodMileage(MotorPeriodType.Movement, new DateTimeRange(T0.AddHours(2), T0.AddHours(3)), 20);

            var joined = (MotorPeriodsMileageStatistics)new MotorModesMileageAggregator().Aggregate(new IStatistics[]
            {
                new MotorPeriodsMileageStatistics(new[] { first }),
                new MotorPeriodsMileageStatistics(new MotorPeriodMileage[0]),
                new MotorPeriodsMileageStatistics(new[] { last }),
            });

            Assert.Equal(new[] { first, last }, joined.MotorPeriods);
        }
    }
}
