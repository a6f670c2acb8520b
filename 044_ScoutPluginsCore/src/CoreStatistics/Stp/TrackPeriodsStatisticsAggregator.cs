/*
 * Merges a list of track-period statistics chunks, taken in list order, into one result whose
 * periods and recoils run on across chunk borders. Aggregate passes the chunk list to
 * AggregatePeriods and AggregateRecoils, which work independently of each other. Each of those
 * makes one pass to count the output length and a second pass that fills an array of exactly that
 * size, so the merge rules in the two passes must stay identical.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.CoreStatistics.Stp
{
	public class TrackPeriodsStatisticsAggregator : IStatisticsAggregator
	{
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

			// A single chunk is returned unchanged, or null if it is not a TrackPeriodsStatistics.
			if (statisticsChunks.Count == 1)
			{
				return statisticsChunks[0] as TrackPeriodsStatistics;
			}

			var periods = AggregatePeriods(statisticsChunks);
			var recoils = AggregateRecoils(statisticsChunks);

			return new TrackPeriodsStatistics
			{
				Periods = periods,
				Recoils = recoils
			};
		}

		/// <summary>
		/// Chunks without periods are skipped and never become the previous chunk, so the chunks on
		/// either side of them are compared directly.
		/// </summary>
		private TrackPeriod[] AggregatePeriods(IList<IStatistics> statisticsChunks)
		{
			var chunks = new List<TrackPeriodsStatistics>(statisticsChunks.Count);
			var periodsCount = 0;
			TrackPeriodsStatistics prevChunk = null;

			foreach (var statisticsChunk in statisticsChunks)
			{
				var chunk = statisticsChunk as TrackPeriodsStatistics;
				if (chunk != null && chunk.Periods != null && chunk.Periods.Length > 0)
				{
					chunks.Add(chunk);
					periodsCount += chunk.Periods.Length;

					// When the previous chunk ends with type A followed by a zero-length type B,
					// and this chunk starts with a zero-length type A followed by type B, both
					// zero-length border periods are dropped, which gives two fewer entries.
					if (prevChunk != null && prevChunk.Periods.Length > 1 && chunk.Periods.Length > 1)
					{
						if (chunk.Periods[0].Period.Duration == TimeSpan.Zero)
						{
							if (prevChunk.Periods[prevChunk.Periods.Length - 1].Period.Duration == TimeSpan.Zero && prevChunk.Periods[prevChunk.Periods.Length - 2].PeriodType == chunk.Periods[0].PeriodType && prevChunk.Periods[prevChunk.Periods.Length - 1].PeriodType == chunk.Periods[1].PeriodType)
							{
								periodsCount -= 2;
								prevChunk = chunk;
								continue;
							}
						}
					}

					// A chunk that starts with the type the previous chunk ended with continues
					// that period, so the two count as one. Example: the previous chunk has 4
					// periods ending in type A and this one has 3 starting with type A, giving 4 +
					// 3 - 1 = 6.
					if (prevChunk != null && prevChunk.Periods.Length > 0 && prevChunk.Periods[prevChunk.Periods.Length - 1].PeriodType == chunk.Periods[0].PeriodType)
					{
						periodsCount--;
					}

					prevChunk = chunk;
				}
			}

			var aggregatedPeriods = new TrackPeriod[periodsCount];
			var currentPos = 0;
			prevChunk = null;

			foreach (var chunk in chunks)
			{
				if (prevChunk != null && prevChunk.Periods.Length > 1 && chunk.Periods.Length > 1)
				{
					if (chunk.Periods[0].Period.Duration == TimeSpan.Zero)
					{
						if (prevChunk.Periods[prevChunk.Periods.Length - 1].Period.Duration == TimeSpan.Zero && prevChunk.Periods[prevChunk.Periods.Length - 2].PeriodType == chunk.Periods[0].PeriodType && prevChunk.Periods[prevChunk.Periods.Length - 1].PeriodType == chunk.Periods[1].PeriodType)
						{
							// The chunk's periods from the second one onward are written from
							// currentPos - 1, which overwrites the previous chunk's trailing
							// zero-length period. The chunk's first period is never copied.
							Array.Copy(chunk.Periods, 1, aggregatedPeriods, currentPos - 1, chunk.Periods.Length - 1);
							currentPos += chunk.Periods.Length - 2;
							prevChunk = chunk;
							continue;
						}
					}
				}

				if (prevChunk != null && prevChunk.Periods.Length > 0 && prevChunk.Periods[prevChunk.Periods.Length - 1].PeriodType == chunk.Periods[0].PeriodType)
				{
					// The begin comes from the last written entry rather than from prevChunk, so a
					// period already extended over earlier chunk borders keeps its first begin.
					var period = new TrackPeriod(
						aggregatedPeriods[currentPos - 1].PeriodType,
						new DateTimeRange(
							aggregatedPeriods[currentPos - 1].Period.Begin,
							chunk.Periods[0].Period.End));
					aggregatedPeriods[currentPos - 1] = period;
					Array.Copy(chunk.Periods, 1, aggregatedPeriods, currentPos, chunk.Periods.Length - 1);
					currentPos += chunk.Periods.Length - 1;
				}
				else
				{
					Array.Copy(chunk.Periods, 0, aggregatedPeriods, currentPos, chunk.Periods.Length);
					currentPos += chunk.Periods.Length;
				}

				prevChunk = chunk;
			}

			return aggregatedPeriods;
		}

		private TrackRecoil[] AggregateRecoils(IList<IStatistics> statisticsChunks)
		{
			var chunks = new List<TrackPeriodsStatistics>(statisticsChunks.Count);
			var recoilsCount = 0;
			TrackPeriodsStatistics prevChunk = null;

			foreach (var statisticsChunk in statisticsChunks)
			{
				var chunk = statisticsChunk as TrackPeriodsStatistics;
				if (chunk != null && chunk.Recoils != null && chunk.Recoils.Length > 0)
				{
					chunks.Add(chunk);
					recoilsCount += chunk.Recoils.Length;

					if (prevChunk != null && prevChunk.Recoils.Length > 0 && chunk.Recoils.Length > 0)
					{
						// Recoils touch when the previous chunk's last recoil ends exactly where
						// this chunk's first one begins, and such a pair becomes one recoil.
						if (prevChunk.Recoils[prevChunk.Recoils.Length - 1].Period.End == chunk.Recoils[0].Period.Begin)
						{
							recoilsCount--;
						}
					}

					prevChunk = chunk;
				}
			}

			var aggregatedRecoils = new TrackRecoil[recoilsCount];
			var currentPos = 0;
			prevChunk = null;

			foreach (var chunk in chunks)
			{
				if (prevChunk != null && prevChunk.Recoils.Length > 0 && chunk.Recoils.Length > 0)
				{
					if (prevChunk.Recoils[prevChunk.Recoils.Length - 1].Period.End == chunk.Recoils[0].Period.Begin)
					{
						// As with periods, the begin is taken from the output array, so a recoil
						// spanning several chunks keeps its first begin.
						var recoil = new TrackRecoil(
							new DateTimeRange(
								aggregatedRecoils[currentPos - 1].Period.Begin,
								chunk.Recoils[0].Period.End));
						aggregatedRecoils[currentPos - 1] = recoil;
						Array.Copy(chunk.Recoils, 1, aggregatedRecoils, currentPos, chunk.Recoils.Length - 1);
						currentPos += chunk.Recoils.Length - 1;
						prevChunk = chunk;
						continue;
					}
				}

				Array.Copy(chunk.Recoils, 0, aggregatedRecoils, currentPos, chunk.Recoils.Length);
				currentPos += chunk.Recoils.Length;
				prevChunk = chunk;
			}

			return aggregatedRecoils;
		}
	}
}
