using Scout.Infrastructure;
using JetBrains.Annotations;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
	/// <summary>
	/// Фильтр анализа событий по временным интервалам трека.
	/// Рассматривается для сливов. Если доля движения на интервале слива составляет 0,618 и более
	/// (или длительность слива нулевая), то кандидат отбрасывается.
	/// </summary>
	/// <seealso cref="IIxvozoFuelFilter" />
	internal sealed class TrackPeriodFilter : IIxvozoFuelFilter
	{
		/// <inheritdoc />
		[NotNull]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IxvozoV5FuelData Filter(
			[NotNull] IxvozoV5FuelData fuelData,
			[NotNull] IxvozoV5TrackData trackData,
			[NotNull] IxvozoV5FuelAlgorithmParameters parameters,
			[NotNull] IxvozoSettings settings)
		{
			var candidates = fuelData.Candidates;
			var points     = fuelData.SampledPoints;
			var periods     = trackData.TrackPeriods;

			var filteredCandidates = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
			var periodIndex = 0;
			foreach (var candidate in candidates)
			{
				if (candidate.EventType == FuelEventType.Fueling)
				{
					filteredCandidates.Add(candidate);
				}
				else if (candidate.EventType == FuelEventType.Defueling)
				{
					var beginPoint = points[candidate.OriginalBeginIndex];
					var endPoint = points[candidate.OriginalEndIndex];
					var beginTimestamp = beginPoint.Timestamp;
					var endTimestamp   = endPoint.Timestamp;
					var intervalRange = new DateTimeRange(beginTimestamp, endTimestamp);
					var duration = endTimestamp - beginTimestamp;
					var movingDuration = TimeSpan.Zero;
					// periodIndex is kept across candidates, so candidates and track periods must
					// both be ordered by time.
					for (; periodIndex < periods.Count; ++periodIndex)
					{
						var period = periods[periodIndex];
						if (period.Type != TrackPeriodType.Movement)
						{
							continue;
						}

						// Periods that end before the drain begins are passed over for good.
						if (period.Period.End <= beginTimestamp)
						{
							continue;
						}

						if (period.Period.Begin >= endTimestamp)
						{
							break;
						}

						var intersection = GetIntersection(intervalRange, period.Period);
						movingDuration = movingDuration + intersection;

						// A period running past the drain's end is kept for the next drain as well.
						if (period.Period.End > endTimestamp)
						{
							break;
						}
					}

					// A drain is kept when the filter is disabled, or when it has nonzero duration
					// and less than about 0.618 of it is spent moving; a zero-length drain is
					// dropped.
					if (!parameters.FilterDefuelingAtMove || duration != TimeSpan.Zero && movingDuration.TotalSeconds / duration.TotalSeconds < 0.618033984452737)
					{
						filteredCandidates.Add(candidate);
					}
				}
			}

			return new IxvozoV5FuelData(filteredCandidates, fuelData.RawPoints, fuelData.SampledPoints);
		}

		/// <summary>
		/// Получает пересечение двух временных интервалов.
		/// </summary>
		/// <param name="first">Первый временной интервал.</param>
		/// <param name="second">Второй временной интервал.</param>
		/// <returns>
		/// Пересечение двух временных интервалов.
		/// </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static TimeSpan GetIntersection(DateTimeRange first, DateTimeRange second)
		{
			var begin = first.Begin > second.Begin ? first.Begin : second.Begin;
			var end = first.End < second.End ? first.End : second.End;
			var difference = end - begin;
			// Ranges that do not overlap give zero rather than a negative span.
			return difference > TimeSpan.Zero ? difference : TimeSpan.Zero;
		}
	}
}
