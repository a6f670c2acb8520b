/*
 * Joins motor-period mileage chunks into one period sequence. The last period of a chunk is merged
 * with the first period of the next chunk when both have the same period type. A first pass counts
 * the result length so the output array can be allocated exactly. A second pass copies periods
 * into that array and calls MergePeriods at each joint. Both passes must apply the same merge
 * rule, or the array ends with default entries or Array.Copy throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Calculation.Mileage;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Smpm
{
	/// <summary>
	/// Class is capable of aggregating mileage statistics
	/// </summary>
	public class MotorModesMileageAggregator : IStatisticsAggregator
	{
		/// <summary>
		/// Used only by MergePeriods, to normalize summed mileage and to recompute average speed.
		/// </summary>
		private readonly IMileageCalculator _calculator = new CoreMileageCalculator();

		/// <summary>
		/// Aggregate statistics in the <paramref name="statisticsChunks"/>.
		/// </summary>
		/// <param name="statisticsChunks">Statistics to aggregate</param>
		/// <returns>Aggregated motor periods mileage statistics</returns>
		public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
		{
			if (statisticsChunks == null)
			{
				return null;
			}

			if (statisticsChunks.Count == 0)
			{
				return null;
			}

			if (statisticsChunks.Count == 1)
			{
				// A single chunk is returned unchanged, or null if it is not motor-period mileage
				// statistics.
				return statisticsChunks[0] as MotorPeriodsMileageStatistics;
			}

			// Chunks of other types are dropped here and do not reset the pending merge. The
			// second pass walks only this list, so it sees the same neighbours as the first.
			var statisticsToAggregate = new List<MotorPeriodsMileageStatistics>(statisticsChunks.Count);
			int motorPeriodsCount = 0;
			MotorPeriodMileage? lastMotorPeriodMileage;
			lastMotorPeriodMileage = null;
			foreach (var statistics in statisticsChunks)
			{
				var mileageStatistics = statistics as MotorPeriodsMileageStatistics;
				if (mileageStatistics != null)
				{
					statisticsToAggregate.Add(mileageStatistics);

					// When a chunk's first period has the same type as the last period of the
					// chunk just before it, the two will be merged into one. For example,
					// chunks [A,B] and [B,C] give 4-1=3 periods.
					if ((mileageStatistics.MotorPeriods != null) && (mileageStatistics.MotorPeriods.Length > 0))
					{
						motorPeriodsCount += mileageStatistics.MotorPeriods.Length;

						if (lastMotorPeriodMileage != null)
						{
							if (lastMotorPeriodMileage.Value.PeriodType == mileageStatistics.MotorPeriods[0].PeriodType)
							{
								--motorPeriodsCount;
							}
						}

						lastMotorPeriodMileage = mileageStatistics.MotorPeriods.Last();
					}
					else
					{
						// An empty chunk clears the last period, so no merge is counted across it;
						// the second pass does not merge across it either.
						lastMotorPeriodMileage = null;
					}
				}
			}

			// The size comes from the first pass. For chunks [A,B], [], [B], the empty chunk stops
			// the merge, so the length is 3.
			var motorPeriods = new MotorPeriodMileage[motorPeriodsCount];
			int index = 0;
			bool previousChunkHasPeriods = false;
			foreach (var statistics in statisticsToAggregate)
			{
				if ((statistics != null) && (statistics.MotorPeriods != null) && (statistics.MotorPeriods.Length > 0))
				{
					// When the chunk just before supplied periods, the first period of this chunk may
					// carry on from the last one.
					if (previousChunkHasPeriods)
					{
						// index - 1 is the last period written. After an earlier merge this is the
						// merged period, which still has the type being compared.
						if (motorPeriods[index - 1].PeriodType == statistics.MotorPeriods[0].PeriodType)
						{
							var mileage = this.MergePeriods(motorPeriods[index - 1], statistics.MotorPeriods[0]);
							motorPeriods[index - 1] = mileage;

							if (statistics.MotorPeriods.Length > 1)
							{
								Array.Copy(statistics.MotorPeriods, 1, motorPeriods, index, statistics.MotorPeriods.Length - 1);
								index += statistics.MotorPeriods.Length - 1;
							}
						}
						else
						{
							Array.Copy(statistics.MotorPeriods, 0, motorPeriods, index, statistics.MotorPeriods.Length);
							index += statistics.MotorPeriods.Length;
						}
					}
					else
					{
						Array.Copy(statistics.MotorPeriods, 0, motorPeriods, index, statistics.MotorPeriods.Length);
						index += statistics.MotorPeriods.Length;
					}
				}

				previousChunkHasPeriods = (statistics != null) && (statistics.MotorPeriods != null) && (statistics.MotorPeriods.Length > 0);
			}

			return new MotorPeriodsMileageStatistics { MotorPeriods = motorPeriods };
		}

		/// <summary>
		/// Builds one period from period1's begin to period2's end, with period1's type. When both
		/// sides have mileage, it is summed, and the average speed is recomputed from that sum over
		/// the sum of the two durations, so any gap between them is not counted. For example, 10 km
		/// over 30 min plus 20 km over 60 min passes 30 km and 90 min to the calculator. When only
		/// one side has mileage, its mileage and average speed are taken unchanged.
		/// </summary>
		private MotorPeriodMileage MergePeriods(MotorPeriodMileage period1, MotorPeriodMileage period2)
		{
			double? mileageKm = null;
			double? averageSpeedKmh = null;
			double? minimumSpeedKmh = null;
			double? maximumSpeedKmh = null;
			if (period1.MileageKm.HasValue || period2.MileageKm.HasValue)
			{
				if (period1.MileageKm.HasValue && period2.MileageKm.HasValue)
				{
					mileageKm = _calculator.NormalizeMileageKm(period1.MileageKm.Value + period2.MileageKm.Value);
					var duration = period1.Period.Duration + period2.Period.Duration;
					averageSpeedKmh = _calculator.CalcAverageSpeedKmh(mileageKm, duration);
				}
				else
				{
					if (period1.MileageKm.HasValue)
					{
						mileageKm = period1.MileageKm;
						averageSpeedKmh = period1.AverageSpeedKmh;
					}
					else
					{
						mileageKm = period2.MileageKm;
						averageSpeedKmh = period2.AverageSpeedKmh;
					}
				}
			}

			// Minimum and maximum speeds take the smaller or larger of both values, or the single
			// value present. They stay null when neither side has one.
			if (period1.MinimumSpeedKmh.HasValue || period2.MinimumSpeedKmh.HasValue)
			{
				if (period1.MinimumSpeedKmh.HasValue && period2.MinimumSpeedKmh.HasValue)
				{
					minimumSpeedKmh = Math.Min(period1.MinimumSpeedKmh.Value, period2.MinimumSpeedKmh.Value);
				}
				else
				{
					minimumSpeedKmh = period1.MinimumSpeedKmh.HasValue ? period1.MinimumSpeedKmh : period2.MinimumSpeedKmh;
				}
			}

			if (period1.MaximumSpeedKmh.HasValue || period2.MaximumSpeedKmh.HasValue)
			{
				if (period1.MaximumSpeedKmh.HasValue && period2.MaximumSpeedKmh.HasValue)
				{
					maximumSpeedKmh = Math.Max(period1.MaximumSpeedKmh.Value, period2.MaximumSpeedKmh.Value);
				}
				else
				{
					maximumSpeedKmh = period1.MaximumSpeedKmh.HasValue ? period1.MaximumSpeedKmh : period2.MaximumSpeedKmh;
				}
			}

			return new MotorPeriodMileage(period1.PeriodType, new Infrastructure.DateTimeRange(period1.Period.Begin, period2.Period.End), mileageKm, averageSpeedKmh, minimumSpeedKmh, maximumSpeedKmh);
		}
	}
}
