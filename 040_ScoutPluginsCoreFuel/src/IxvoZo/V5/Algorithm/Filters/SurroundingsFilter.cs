/*
 * Drops fueling and defueling candidates that do not stand out from the fuel level around them.
 * For each candidate it sizes a time window from the event's volume and type. It then collects
 * sampled points before the candidate and after it inside that window, without crossing into
 * neighbouring candidates. These points are scored with a decaying weight that favours intervals
 * showing the candidate's own event type. A side whose score leans toward no event or the opposite
 * event removes the candidate. Survivors keep their order and are returned with the same raw and
 * sampled points.
 */
using JetBrains.Annotations;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
	/// <summary>
	/// Фильтр анализа событий по окружению.
	/// </summary>
	/// <remarks>
	/// Технология заключается в рассмотрении частоты событий на временном промежутке возле каждого кандидата.
	/// Если события группируются и кандидат расположен на их краю, то кандидат остаётся нетронутым.
	/// В противном случае кандидат удаляется.
	/// </remarks>
	/// <seealso cref="IIxvozoFuelFilter" />
	internal sealed class SurroundingsFilter : IIxvozoFuelFilter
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
			var candidates              = fuelData.Candidates;
			var sampledPoints           = fuelData.SampledPoints;
			var surroundingsTimeSpan    = parameters.CorrectionInterval;
			var minFuelingVolume        = parameters.MinFuelingVolumeLPerMinute;
			var minDefuelingVolume      = parameters.MinDefuelingVolumeLPerMinute;
			// A fueling on a non-small tank of at least 20% of tank volume, for example 12 L in a
			// 60 L tank, keeps the base window and the full fueling rate.
			var minCheckingVolume       = parameters.TankVolumeL * 0.2;
			var filteredCandidates      = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
			var isSmallTank             = parameters.IsSmallTank;
			// The base window on each side is half the correction interval: 20 minutes gives 10
			// minutes.
			var surroundingsDuration    = surroundingsTimeSpan.TotalSeconds / 2;
			// Rejected values fall back to zero because TimeSpan.FromSeconds throws on NaN or
			// out-of-range input.
			if (!IxvozoLimitHelper.IsValidTimeSpanValue(surroundingsDuration, 0, TimeSpan.MaxValue.TotalSeconds))
			{
				surroundingsDuration = 0;
			}

			var maxSurroundingsDuration = TimeSpan.FromSeconds(surroundingsDuration);

			for (int index = 0; index < candidates.Count; ++index)
			{
				var surroundingsMaxDuration = maxSurroundingsDuration;
				var candidate     = candidates[index];
				var beginPoint    = sampledPoints[candidate.OriginalBeginIndex];
				var endPoint      = sampledPoints[candidate.OriginalEndIndex];
				var volume        = Math.Abs(endPoint.VolumeL - beginPoint.VolumeL);
				// Rate passed to CheckFuelInterval during both scans. It is halved below for
				// smaller fuelings.
				var minFuelVolume = minFuelingVolume;
				var highVolume    = !isSmallTank && candidate.EventType == FuelEventType.Fueling && minCheckingVolume <= volume;

				if (candidate.EventType == FuelEventType.Defueling)
				{
					// The window is the time the drop would take at twice the minimum drain rate,
					// never shorter than the base window. For example, 30 L at 1.5 L/min gives 10
					// minutes.
					var defuelingMinutes = volume / (minDefuelingVolume * 2);
					if (!IxvozoLimitHelper.IsValidTimeSpanValue(defuelingMinutes, 0, TimeSpan.MaxValue.TotalMinutes))
					{
						defuelingMinutes = 0;
					}

					var surroundingsDurationTime = TimeSpan.FromMinutes(defuelingMinutes);
					surroundingsMaxDuration = surroundingsDurationTime > maxSurroundingsDuration ? surroundingsDurationTime : maxSurroundingsDuration;
				}
				else if (candidate.EventType == FuelEventType.Fueling && !highVolume)
				{
					// Smaller fuelings are checked at half the fueling rate, over the time the
					// volume takes at that rate. For example, 10 L at 2 L/min gives 1 L/min and 10
					// minutes. That time is raised to at least MinFuelingCheckDuration and, for a
					// small tank, capped at MaxFuelingCheckDurationForSmallFuelings.
					minFuelVolume = minFuelingVolume / 2;
					var fuelingMinutes = volume / minFuelVolume;
					if (!IxvozoLimitHelper.IsValidTimeSpanValue(fuelingMinutes, 0, TimeSpan.MaxValue.TotalMinutes))
					{
						fuelingMinutes = 0;
					}

					var surroundingsDurationTime = TimeSpan.FromMinutes(fuelingMinutes);
					surroundingsMaxDuration = surroundingsDurationTime;
					if (surroundingsMaxDuration < IxvozoV5Constants.MinFuelingCheckDuration)
					{
						surroundingsMaxDuration = IxvozoV5Constants.MinFuelingCheckDuration;
					}

					if (parameters.IsSmallTank && surroundingsMaxDuration > IxvozoV5Constants.MaxFuelingCheckDurationForSmallFuelings)
					{
						surroundingsMaxDuration = IxvozoV5Constants.MaxFuelingCheckDurationForSmallFuelings;
					}
				}

				var minPreviousTimestamp = surroundingsMaxDuration;
				var minFollowingTimestamp = surroundingsMaxDuration;

				// The backward scan stops at the end of the last kept candidate and the forward
				// scan at the start of the next candidate, so neighbouring events do not feed the
				// score.
				DateTime? beginDateTime = filteredCandidates.Count > 0                     ? sampledPoints[filteredCandidates[filteredCandidates.Count - 1].OriginalEndIndex].Timestamp : (DateTime?)null;
				IxvozoV5FuelEventCandidate nextCandidate = index + 1 < candidates.Count ? candidates[index + 1] : null;
				DateTime? endDateTime = nextCandidate == null                              ? null : sampledPoints[nextCandidate.OriginalBeginIndex].Timestamp;

				var bothCheck = true;

				// A next candidate of the opposite type that begins at or right after this one's
				// end is skipped, and the forward bound moves to the candidate after it.
				if (nextCandidate != null && nextCandidate.OriginalBeginIndex <= candidate.OriginalEndIndex + 1 && nextCandidate.EventType != candidate.EventType)
				{
					nextCandidate = index + 2 < candidates.Count ? candidates[index + 2] : null;
					endDateTime = nextCandidate == null ? null : sampledPoints[nextCandidate.OriginalBeginIndex].Timestamp;
					bothCheck = false;
				}

				var beginScanIndex = 0;                    
				var previousPoints = new List<FuelPoint>(60);
				// Walks back from the point before the candidate, nearest first, while the point
				// lies within the window measured from the candidate's end point. beginScanIndex
				// counts the points whose interval to the end point does not have the candidate's
				// type.
				for (int beginPointIndex = candidate.OriginalBeginIndex - 1; beginPointIndex >= 0; --beginPointIndex)
				{
					var point = sampledPoints[beginPointIndex];
					if (endPoint.Timestamp - point.Timestamp > minPreviousTimestamp || beginDateTime.HasValue && point.Timestamp <= beginDateTime.Value)
					{
						break;
					}

					previousPoints.Add(point);
					var intervalFuelingType = CheckFuelInterval(point, endPoint, minFuelVolume, minDefuelingVolume);
					if (intervalFuelingType != candidate.EventType)
					{
						++beginScanIndex;
					}
				}

				// Each point weighs 1 at first. The weight shrinks by 0.9 per point and resets to
				// 1 when the direction of the step between neighbouring points changes, with
				// changes of 0.01 L or less counting as flat. No event adds the weight to direct,
				// the opposite event adds a fixed 2, and the same event adds the weight to
				// leftProbability. Example: a steady climb over three points where only the
				// farthest shows no event gives 1.9 against 0.81, so the candidate stays.
				if (candidate.EventType == FuelEventType.Fueling)
				{
					var rightProbability = 1.0;
					var leftProbability = 0.0;
					var direct = 0.0;

					var previousPoint = beginPoint;
					FuelEventType? prevEventType = null;

					foreach (var point in previousPoints)
					{
						var intervalFuelingType = CheckFuelInterval(point, endPoint, minFuelVolume, minDefuelingVolume);
						// Points run backward in time, so previous minus current is the forward
						// change.
						var deltaVolume         = previousPoint.VolumeL - point.VolumeL;
						var eventType = Math.Abs(deltaVolume) > 0.01 ? (deltaVolume > 0 ? FuelEventType.Fueling : FuelEventType.Defueling) : (FuelEventType?)null;
						if (eventType != prevEventType)
						{
							rightProbability = 1;
						}

						prevEventType = eventType;
						if (intervalFuelingType == null)
						{
							direct += rightProbability;
						}
						else if (intervalFuelingType == FuelEventType.Defueling)
						{
							direct += 2;
						}
						else
						{
							leftProbability += rightProbability;
						}

						previousPoint     =  point;
						rightProbability *= 0.9;
					}

					if (leftProbability < direct)
					{
						continue;
					}
				}
				else
				{
					// A drain's left side is scored only when at least one earlier point failed to
					// show a drain. For a drain, the opposite event that adds 2 is a fueling.
					if (beginScanIndex > 0)
					{
						var rightProbability = 1.0;
						var leftProbability = 0.0;
						var direct = 0.0;

						var previousPoint = beginPoint;
						FuelEventType? prevEventType = null;

						foreach (var point in previousPoints)
						{
							var intervalFuelingType = CheckFuelInterval(point, endPoint, minFuelVolume, minDefuelingVolume);
							var deltaVolume         = previousPoint.VolumeL - point.VolumeL;
							var eventType = Math.Abs(deltaVolume) > 0.01 ? (deltaVolume > 0 ? FuelEventType.Fueling : FuelEventType.Defueling) : (FuelEventType?)null;
							if (eventType != prevEventType)
							{
								rightProbability = 1;
							}

							prevEventType = eventType;
							if (intervalFuelingType == null)
							{
								direct += rightProbability;
							}
							else if (intervalFuelingType == FuelEventType.Fueling)
							{
								direct += 2;
							}
							else
							{
								leftProbability += rightProbability;
							}

							previousPoint     =  point;
							rightProbability *= 0.9;
						}

						if (leftProbability < direct)
						{
							continue;
						}
					}
				}

				// Forward scan: points after the candidate within the window measured from the
				// candidate's begin point, each classified by its interval from that begin point.
				beginScanIndex = 0;
				previousPoints = new List<FuelPoint>(60);
				for (int beginPointIndex = candidate.OriginalEndIndex + 1; beginPointIndex < sampledPoints.Count; ++beginPointIndex)
				{
					var point = sampledPoints[beginPointIndex];
					if (point.Timestamp - beginPoint.Timestamp > minFollowingTimestamp || endDateTime != null && endDateTime.Value <= point.Timestamp)
					{
						break;
					}

					previousPoints.Add(point);
					var intervalFuelingType = CheckFuelInterval(beginPoint, point, minFuelVolume, minDefuelingVolume);
					if (intervalFuelingType != candidate.EventType)
					{
						++beginScanIndex;
					}
				}

				// The right side is scored the same way, using intervals from the begin point and
				// the forward step change. A drain's right side is always scored here.
				if (candidate.EventType == FuelEventType.Fueling)
				{
					var rightProbability = 1.0;
					var leftProbability  = 0.0;
					var direct           = 0.0;
					var previousPoint    = beginPoint;

					FuelEventType? prevEventType = null;
					foreach (var point in previousPoints)
					{
						var intervalFuelingType = CheckFuelInterval(beginPoint, point, minFuelVolume, minDefuelingVolume);
						var deltaVolume         = point.VolumeL - previousPoint.VolumeL;
						var eventType = Math.Abs(deltaVolume) > 0.01 ? (deltaVolume > 0 ? FuelEventType.Fueling : FuelEventType.Defueling) : (FuelEventType?)null;
						if (eventType != prevEventType)
						{
							rightProbability = 1;
						}

						prevEventType = eventType;
						if (intervalFuelingType == null)
						{
							direct += rightProbability;
						}
						else if (intervalFuelingType == FuelEventType.Defueling)
						{
							direct += 2;
						}
						else
						{
							leftProbability += rightProbability;
						}

						previousPoint     =  point;
						rightProbability *= 0.9;
					}

					if (leftProbability < direct)
					{
						continue;
					}
				}
				else
				{
					var rightProbability = 1.0;
					var leftProbability = 0.0;
					var direct = 0.0;
					var previousPoint = beginPoint;

					FuelEventType? prevEventType = null;
					foreach (var point in previousPoints)
					{
						var intervalFuelingType = CheckFuelInterval(beginPoint, point, minFuelVolume, minDefuelingVolume);
						var deltaVolume         = point.VolumeL - previousPoint.VolumeL;
						var eventType = Math.Abs(deltaVolume) > 0.01 ? (deltaVolume > 0 ? FuelEventType.Fueling : FuelEventType.Defueling) : (FuelEventType?)null;
						if (eventType != prevEventType)
						{
							rightProbability = 1;
						}

						prevEventType = eventType;
						if (intervalFuelingType == null)
						{
							direct             += rightProbability;
						}
						else if (intervalFuelingType == FuelEventType.Fueling)
						{
							direct             += 2;
						}
						else
						{
							leftProbability    += rightProbability;
						}

						previousPoint = point;
						rightProbability *= 0.9;
					}

					if (leftProbability < direct)
					{
						continue;
					}
				}

				// Only candidates that pass both sides are kept, and the last kept one bounds the
				// next candidate's backward scan.
				filteredCandidates.Add(candidate);
			}

			return new IxvozoV5FuelData(filteredCandidates, fuelData.RawPoints, fuelData.SampledPoints);
		}

		/// <summary>
		/// Определяет тип измерения между двумя точками - отсутствие заправки, заправка или слив.
		/// </summary>
		/// <param name="beginPoint">Начальная точка измерения.</param>
		/// <param name="endPoint">Конечная точка измерения.</param>
		/// <param name="minFuelingVolumeLPerMinute">Минимальный скорректированный, по продолжительности, объём для определения факта заправки.</param>
		/// <param name="minDefuelingVolumeLPerMinute">Минимальный скорректированный, по продолжительности, объём для определения факта слива.</param>
		/// <returns>
		/// Тип измерения между двумя точками.
		/// </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static FuelEventType? CheckFuelInterval(FuelPoint beginPoint, FuelPoint endPoint, double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute)
		{
			var deltaVolume = endPoint.VolumeL - beginPoint.VolumeL;
			if (Math.Abs(deltaVolume - 0) < double.Epsilon)
			{
				return null;
			}

			// Same per-minute rule as in the detector, here given the candidate's possibly halved
			// fueling rate, so a longer interval needs a proportionally larger change.
			var intervalValue = (endPoint.Timestamp - beginPoint.Timestamp).TotalMinutes;
			if (deltaVolume > 0)
			{
				var eventValue = intervalValue * minFuelingVolumeLPerMinute;
				return Math.Abs(deltaVolume) <= eventValue ? (FuelEventType?)null : FuelEventType.Fueling;
			}

			if (deltaVolume < 0)
			{
				var eventValue = intervalValue * minDefuelingVolumeLPerMinute;
				return Math.Abs(deltaVolume) <= eventValue ? (FuelEventType?)null : FuelEventType.Defueling;
			}

			return null;
		}
	}
}
