/*
 * Returns a copy of the event candidates in which each fueling's end is moved forward to a later
 * sampled point with a higher volume; raw and sampled points pass through unchanged. Every
 * candidate is cloned first, so only the copies change. For a fueling, the search runs from its
 * end index up to the next candidate's begin index, and in time up to UserVolumeCorrectionInterval
 * after the end timestamp. When IgnoreFuelingAtMove is set, a track cluster cursor shared by all
 * candidates skips points that fall in a cluster counted as movement.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
	internal sealed class ForwardFuelingCandidateAdjuster : IIxvozoFuelFilter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
		{
			IReadOnlyList<IxvozoV5FuelEventCandidate> candidates = fuelData.Candidates;
			IReadOnlyList<FuelPoint> sampledPoints = fuelData.SampledPoints;
			TimeSpan userVolumeCorrectionInterval = parameters.UserVolumeCorrectionInterval;
			List<IxvozoV5FuelEventCandidate> adjustedCandidates = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
			IReadOnlyList<TrackPeriod> trackClusters = trackData.TrackClusters;
			bool ignoreFuelingAtMove = settings.IgnoreFuelingAtMove;
			bool useBreakCorrection = settings.UseBreakCorrection;
			int clusterIndex = 0;
			for (int i = 0; i < candidates.Count; i++)
			{
				IxvozoV5FuelEventCandidate candidate = CloneEvent(candidates[i]);
				adjustedCandidates.Add(candidate);
				if (candidate.EventType == FuelEventType.Fueling)
				{
					FuelPoint beginPoint = sampledPoints[candidate.OriginalBeginIndex];
					FuelPoint endPoint = sampledPoints[candidate.OriginalEndIndex];
					DateTime endTimestamp = endPoint.Timestamp;
					// A later point must exceed the current best by more than 1% of the fueling's
					// own volume change. For example, a begin of 50 L and an end of 150 L give 1
					// L, so 150.5 L is passed over and 151.2 L becomes the new end.
					double minVolumeIncrease = 0.01 * Math.Abs(endPoint.VolumeL - beginPoint.VolumeL);
					// With no following candidate the search may run to the last sampled point.
					// With one, it stops before that candidate's begin index, so the moved end
					// cannot reach into the next event.
					int searchEndIndex = sampledPoints.Count;
					if (i + 1 < candidates.Count)
					{
						searchEndIndex = candidates[i + 1].OriginalBeginIndex;
					}
					FuelPoint bestPoint = endPoint;
					int bestIndex = candidate.OriginalEndIndex;
					for (int j = bestIndex + 1; j < searchEndIndex; j++)
					{
						FuelPoint point = sampledPoints[j];
						// Points stamped before the end timestamp are skipped but do not stop the
						// scan.
						if (point.Timestamp < endTimestamp)
						{
							continue;
						}
						if (point.Timestamp > endTimestamp + userVolumeCorrectionInterval)
						{
							break;
						}
						if (ignoreFuelingAtMove)
						{
							bool isMoving = false;
							// clusterIndex is declared outside the candidate loop and only moves
							// forward, so the clusters are walked once, in time order, across all
							// candidates. Clusters that end before the point are passed. A cluster
							// that begins after the point means no cluster covers it, so the point
							// counts as not moving.
							while (clusterIndex < trackClusters.Count)
							{
								TrackPeriod trackPeriod = trackClusters[clusterIndex];
								if (trackPeriod.Period.Begin > point.Timestamp)
								{
									break;
								}
								if (!(trackPeriod.Period.End < point.Timestamp))
								{
									// A covering cluster counts as movement unless it is Parking,
									// or it is a Break while UseBreakCorrection is off.
									if (trackPeriod.Type == TrackPeriodType.Parking || (!useBreakCorrection && trackPeriod.Type == TrackPeriodType.Break))
									{
										break;
									}
									isMoving = true;
									break;
								}
								clusterIndex++;
							}
							if (isMoving)
							{
								continue;
							}
						}
						if (point.VolumeL > bestPoint.VolumeL && minVolumeIncrease < Math.Abs(bestPoint.VolumeL - point.VolumeL))
						{
							bestPoint = point;
							bestIndex = j;
						}
					}
					// When no point qualified, bestIndex is still the original end, so the
					// candidate keeps its end.
					candidate.OriginalEndIndex = bestIndex;
				}
			}
			return new IxvozoV5FuelData(adjustedCandidates, fuelData.RawPoints, fuelData.SampledPoints);
		}

		/// <summary>
		/// Gives each output candidate its own object, so setting OriginalEndIndex in Filter leaves
		/// the input list's candidates as they were.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IxvozoV5FuelEventCandidate CloneEvent(IxvozoV5FuelEventCandidate fuelEvent)
		{
			return new IxvozoV5FuelEventCandidate
			{
				EventType = fuelEvent.EventType,
				OriginalBeginIndex = fuelEvent.OriginalBeginIndex,
				OriginalEndIndex = fuelEvent.OriginalEndIndex,
				BeginIndex = fuelEvent.BeginIndex,
				EndIndex = fuelEvent.EndIndex,
				ParkingAlignedTimestamp = fuelEvent.ParkingAlignedTimestamp
			};
		}
	}
}
