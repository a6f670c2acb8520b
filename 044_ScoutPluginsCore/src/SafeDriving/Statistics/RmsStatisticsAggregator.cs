/*
 * Merges several RmsStatistics chunks into one result. Aggregate collects the chunk summaries and
 * groups per-profile entries by speed profile Id, then passes each list to AggregateProfile.
 * AggregateProfile sums durations and mileage, keeps the top speed and concatenates violations.
 * AggregateSpeedRanges sums time per speed band on its own. Touching violations are joined only
 * between neighbours in list order, so chunk order decides whether two pieces of one violation
 * become a single record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Calculation.Mileage;
using Scout.Plugins.Core.SafeDriving.Reports.Rmsd;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.SafeDriving.Statistics
{
	/// <summary>
	/// Статистика по безопасному вождению: средство подсчета общих результатов для отдельных фрагментов статистики.
	/// </summary>
	public class RmsStatisticsAggregator : IStatisticsAggregator
	{
		// calculator should be stateless
		private readonly IMileageCalculator _calculator = new CoreMileageCalculator();

		public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
		{
			if (statisticsChunks == null || statisticsChunks.Count == 0)
				return null;

			// A single chunk is returned as the same instance, or null when it is not an
			// RmsStatistics.
			if (statisticsChunks.Count == 1)
				return statisticsChunks[0] as RmsStatistics;

			var summaries = new List<RmsStatisticsProfile>(statisticsChunks.Count);

			var profiles = new Dictionary<int, List<RmsStatisticsProfile>>();

			bool hasData = false;

			foreach (var statisticsChunk in statisticsChunks)
			{
				var campaignStatistics = statisticsChunk as RmsStatistics;
				if (campaignStatistics == null)
					continue;

				// The result's HasData is true when any chunk reports data.
				if (campaignStatistics.HasData)
					hasData = true;

				if (campaignStatistics.Summary != null)
					summaries.Add(campaignStatistics.Summary);

				foreach (RmsStatisticsProfile profile in campaignStatistics.Profiles ?? new RmsStatisticsProfile[0])
				{
					// Entries without a SpeedProfile cannot be grouped and are left out of the
					// merged Profiles.
					if (profile == null || profile.SpeedProfile == null)
						continue;

					List<RmsStatisticsProfile> profileStatisticsList;
					// Lists keep chunk order, so AggregateProfile sees each profile's pieces in
					// the sequence the chunks were given.
					if (!profiles.TryGetValue(profile.SpeedProfile.Id, out profileStatisticsList) || profileStatisticsList == null)
					{
						profileStatisticsList = new List<RmsStatisticsProfile>();
						profiles[profile.SpeedProfile.Id] = profileStatisticsList;
					}
					profileStatisticsList.Add(profile);
				}
			}

			// Null when no chunk had a Summary.
			var totalSummary = AggregateProfile(summaries, _calculator);

			var speedRanges = AggregateSpeedRanges(statisticsChunks);

			// Profiles come out in dictionary enumeration order and are not sorted.
			var totalProfiles = new List<RmsStatisticsProfile>(profiles.Count);
			foreach (var profilesPair in profiles)
			{
				if (profilesPair.Value == null)
					continue;

				var profileStatistics = AggregateProfile(profilesPair.Value, _calculator);

				if (profileStatistics != null)
					totalProfiles.Add(profileStatistics);
			}

			return new RmsStatistics
				{
					Profiles = totalProfiles.ToArray(),
					Summary = totalSummary,
					SpeedRanges = speedRanges,
					HasData = hasData,
				};
		}

		/// <summary>
		/// Returns null for an empty list and the sole entry itself for one entry. Otherwise it
		/// builds a new entry, even when every item is null, which gives zero totals and no
		/// violations.
		/// </summary>
		private static RmsStatisticsProfile AggregateProfile(IList<RmsStatisticsProfile> profileStatistics, IMileageCalculator calculator)
		{
			if (profileStatistics == null || profileStatistics.Count == 0)
				return null;

			if (profileStatistics.Count == 1)
				return profileStatistics[0];

			TimeSpan totalDuration = TimeSpan.Zero;
			double totalKm = 0.0d;
			double? maxSpeed = null;

			RmsSpeedProfileInfo speedProfile = null;

			var allDefiances = new List<RmsStatisticsDefiance>();
			// Holds the last violation collected so far. It carries over entries that have no
			// violations, so a join can bridge such an entry.
			RmsStatisticsDefiance lastDefiance = null;
			foreach (RmsStatisticsProfile profileStatistica in profileStatistics)
			{
				if (profileStatistica == null)
					continue;

				if (speedProfile == null && profileStatistica.SpeedProfile != null)
					speedProfile = profileStatistica.SpeedProfile;

				if (profileStatistica.Defiances != null)
				{
					// Only this entry's first violation can join the previous one; the rest are
					// appended unchanged.
					var firstDefiance = profileStatistica.Defiances.Length > 0 ? profileStatistica.Defiances[0] : null;

					// A join needs the same type, an end equal to the next begin, and matching
					// geozone and speed profile ids, where both null counts as a match. Example:
					// speeding 10:00–10:05 followed by speeding 10:05–10:09 in the same geozone
					// gives one record 10:00–10:09 that keeps the earlier DefianceId and Location.
					if (lastDefiance != null && firstDefiance != null &&
						lastDefiance.DefianceType == firstDefiance.DefianceType &&
						lastDefiance.Period.End == firstDefiance.Period.Begin &&
						(
							(lastDefiance.Geozone == null && firstDefiance.Geozone == null) ||
							(lastDefiance.Geozone != null && firstDefiance.Geozone != null && lastDefiance.Geozone.GeozoneId == firstDefiance.Geozone.GeozoneId)
						) &&
						(
							(lastDefiance.SpeedProfile == null && firstDefiance.SpeedProfile == null) ||
							(lastDefiance.SpeedProfile != null && firstDefiance.SpeedProfile != null && lastDefiance.SpeedProfile.Id == firstDefiance.SpeedProfile.Id)
						)
						)
					{
						// special case: combine defiances if they are connected
						// (end of one defiance is a start of next defiance)
						var updatedDefiance = new RmsStatisticsDefiance
						{
							DefianceId = lastDefiance.DefianceId,
							DefianceType = lastDefiance.DefianceType,
							Period = new DateTimeRange(lastDefiance.Period.Begin, firstDefiance.Period.End),
							Geozone = lastDefiance.Geozone,
							SpeedProfile = lastDefiance.SpeedProfile,
							Location = lastDefiance.Location,
							MaxValue =
								lastDefiance.MaxValue != null && (firstDefiance.MaxValue == null || firstDefiance.MaxValue <= lastDefiance.MaxValue)
								? lastDefiance.MaxValue
								: firstDefiance.MaxValue,
						};

						// The joined record replaces the previous last one. Its MaxValue is the
						// larger or the non-null value: 85 and 92 give 92, and 85 and null give
						// 85.
						allDefiances[allDefiances.Count - 1] = updatedDefiance;

						for (int j = 1; j < profileStatistica.Defiances.Length; j++)
							allDefiances.Add(profileStatistica.Defiances[j]);
					}
					else
						allDefiances.AddRange(profileStatistica.Defiances);
				}

				if (allDefiances.Count > 0)
					lastDefiance = allDefiances[allDefiances.Count - 1];

				totalDuration += profileStatistica.Duration;
				// The running sum is passed through NormalizeMileageKm after each addition, not
				// once at the end.
				totalKm = calculator.NormalizeMileageKm(totalKm + profileStatistica.MileageKm);
				// The first entry's speed is always taken. With no non-null entries the result
				// falls back to 0.
				if (!maxSpeed.HasValue || profileStatistica.MaxSpeedKmh > maxSpeed.Value)
					maxSpeed = profileStatistica.MaxSpeedKmh;
			}

			// OrderBy is stable, so violations with the same Begin keep their collection order.
			var orderedDefiances = allDefiances.OrderBy(x => x.Period.Begin);
			return new RmsStatisticsProfile
			{
				SpeedProfile = speedProfile,
				Defiances = orderedDefiances.ToArray(),

				Duration = totalDuration,
				MileageKm = totalKm,
				MaxSpeedKmh = maxSpeed ?? 0.0d,
			};
		}

		/// <summary>
		/// Bands are keyed by MinSpeed truncated to int, so 20.2 and 20.7 share one band. Its
		/// MinSpeed and MaxSpeed come from whichever was seen first.
		/// </summary>
		private static RmsStatisticsSpeedRange[] AggregateSpeedRanges(IEnumerable<IStatistics> statisticsChunks)
		{
			var durationsBySpeed = new Dictionary<int, RmsStatisticsSpeedRange>();

			foreach (var statisticsChunk in statisticsChunks)
			{
				var campaignStatistics = statisticsChunk as RmsStatistics;
				if (campaignStatistics == null || campaignStatistics.SpeedRanges == null || campaignStatistics.SpeedRanges.Length == 0)
					continue;

				foreach (var speedRange in campaignStatistics.SpeedRanges)
				{
					if (speedRange == null)
						continue;

					int minSpeed = (int)speedRange.MinSpeed;
					if (!durationsBySpeed.ContainsKey(minSpeed))
						durationsBySpeed[minSpeed] = new RmsStatisticsSpeedRange
						{
							MinSpeed = speedRange.MinSpeed,
							MaxSpeed = speedRange.MaxSpeed,
							Duration = TimeSpan.Zero
						};

					durationsBySpeed[minSpeed].Duration += speedRange.Duration;
				}
			}

			var result = new List<RmsStatisticsSpeedRange>(durationsBySpeed.Count);
			foreach (var durationPair in durationsBySpeed)
			{
				result.Add(durationPair.Value);
			}

			// Bands come out in dictionary enumeration order and are not sorted by speed.
			return result.ToArray();
		}
	}
}
