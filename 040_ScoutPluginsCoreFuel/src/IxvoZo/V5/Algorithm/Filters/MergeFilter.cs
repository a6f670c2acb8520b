/*
 * Collapses neighbouring event candidates that lie close together in time or share a boundary
 * point. Each candidate is compared with the last kept one. Pairs of the same type are joined by
 * extending the kept candidate's OriginalEndIndex. Pairs of opposite type are joined when their
 * volume changes nearly match, and the result takes its type from the net change. Joined
 * candidates are changed in place on the input objects. When defueling at move is ignored, a track
 * cluster cursor shared across pairs can keep a pair apart.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
	internal sealed class MergeFilter : IIxvozoFuelFilter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
		{
			IReadOnlyList<IxvozoV5FuelEventCandidate> candidates = fuelData.Candidates;
			if (candidates.Count < 2)
			{
				return fuelData;
			}
			IReadOnlyList<FuelPoint> sampledPoints = fuelData.SampledPoints;
			TimeSpan minDurationBetweenEvents = parameters.MinDurationBetweenEvents;
			List<IxvozoV5FuelEventCandidate> mergedCandidates = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
			IxvozoV5FuelEventCandidate current = candidates[0];
			mergedCandidates.Add(current);
			IReadOnlyList<TrackPeriod> trackClusters = trackData.TrackClusters;
			int clusterIndex = 0;
			for (int i = 1; i < candidates.Count; i++)
			{
				IxvozoV5FuelEventCandidate next = candidates[i];
				// The flag is cleared on every candidate after the first, whether or not that
				// candidate is kept.
				next.MotorOffDefueling = false;
				FuelPoint currentEndPoint = sampledPoints[current.OriginalEndIndex];
				FuelPoint nextBeginPoint = sampledPoints[next.OriginalBeginIndex];
				FuelPoint nextEndPoint = sampledPoints[next.OriginalEndIndex];
				// A pair stays apart only when next ends more than MinDurationBetweenEvents after
				// current ends and the two do not share a boundary index.
				if (!(nextEndPoint.Timestamp - currentEndPoint.Timestamp <= minDurationBetweenEvents) && current.OriginalEndIndex != next.OriginalBeginIndex)
				{
					current = next;
					mergedCandidates.Add(next);
					continue;
				}
				if (settings.IgnoreDefuelingAtMove && (next.EventType == FuelEventType.Defueling || current.EventType == FuelEventType.Defueling))
				{
					TrackPeriod? crossingPeriod = null;
					// The cursor only moves forward over time-ordered clusters. It stops at the
					// first cluster that does not end before next begins, and that cluster counts
					// as crossing only if it starts no later than next ends. Any cluster type
					// qualifies.
					for (; clusterIndex < trackClusters.Count; clusterIndex++)
					{
						TrackPeriod trackPeriod = trackClusters[clusterIndex];
						if (!(trackPeriod.Period.End < nextBeginPoint.Timestamp))
						{
							if (trackPeriod.Period.Begin > nextEndPoint.Timestamp)
							{
								break;
							}
							crossingPeriod = trackPeriod;
							break;
						}
					}
					// A crossing cluster that begins after current ends lies between the two
					// events, so they are kept apart.
					if (crossingPeriod.HasValue && crossingPeriod.Value.Period.Begin > currentEndPoint.Timestamp)
					{
						current = next;
						mergedCandidates.Add(next);
						continue;
					}
				}
				if (current.EventType == next.EventType)
				{
					current.OriginalEndIndex = next.OriginalEndIndex;
					continue;
				}
				FuelPoint currentBeginPoint = sampledPoints[current.OriginalBeginIndex];
				double currentVolumeChange = Math.Abs(currentBeginPoint.VolumeL - currentEndPoint.VolumeL);
				double nextVolumeChange = Math.Abs(nextBeginPoint.VolumeL - nextEndPoint.VolumeL);
				// Example: current rises 50 L and next falls 47 L. The 3 L difference is under 5 L
				// (10% of 50 L), so they merge. With 100 L at current's begin and 103 L at next's
				// end, the result is Fueling.
				if (Math.Abs(currentVolumeChange - nextVolumeChange) < Math.Max(currentVolumeChange, nextVolumeChange) * 0.1)
				{
					current.EventType = ((currentBeginPoint.VolumeL > nextEndPoint.VolumeL) ? FuelEventType.Defueling : FuelEventType.Fueling);
					current.OriginalEndIndex = next.OriginalEndIndex;
					continue;
				}
				current = next;
				mergedCandidates.Add(next);
			}
			return new IxvozoV5FuelData(mergedCandidates, fuelData.RawPoints, fuelData.SampledPoints);
		}
	}
}
