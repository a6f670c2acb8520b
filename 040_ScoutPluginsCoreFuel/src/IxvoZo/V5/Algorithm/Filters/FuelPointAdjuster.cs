/*
 * Rewrites the sampled volumes so that each event becomes a clean step. Points from the event's
 * start up to its EndIndex take the begin volume, an extra begin-level point is inserted at the
 * EndIndex timestamp, and points after it through OriginalEndIndex take the end volume. A single
 * pass over the points walks the candidates in order. Each candidate's BeginIndex and EndIndex are
 * rewritten in place to positions in the enlarged list, and the same candidate objects are
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
	internal sealed class FuelPointAdjuster : IIxvozoFuelFilter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
		{
			IReadOnlyList<IxvozoV5FuelEventCandidate> candidates = fuelData.Candidates;
			if (candidates.Count == 0)
			{
				return fuelData;
			}
			IReadOnlyList<FuelPoint> sampledPoints = fuelData.SampledPoints;
			List<FuelPoint> adjustedPoints = new List<FuelPoint>(sampledPoints.Count + candidates.Count);
			int candidateIndex = 0;
			IxvozoV5FuelEventCandidate candidate = candidates[0];
			int endIndex = candidate.EndIndex;
			for (int i = 0; i < sampledPoints.Count; i++)
			{
				FuelPoint point = sampledPoints[i];
				// Once i has passed the current event, advance to the first candidate that still
				// ends at or after i. Candidates passed over here get their indices shifted by
				// candidateIndex, with no point inserted for them.
				if (i > candidate.OriginalEndIndex)
				{
					candidateIndex++;
					while (candidateIndex < candidates.Count)
					{
						candidate = candidates[candidateIndex];
						endIndex = candidate.EndIndex;
						if (candidate.OriginalEndIndex >= i)
						{
							break;
						}
						candidate.BeginIndex = candidate.EndIndex + candidateIndex;
						candidate.EndIndex += candidateIndex;
						candidateIndex++;
					}
				}
				if (candidateIndex < candidates.Count)
				{
					// If EndIndex lies before OriginalBeginIndex, flattening starts at EndIndex
					// instead.
					int beginIndex = Math.Min(candidate.OriginalBeginIndex, endIndex);
					if (i >= beginIndex)
					{
						if (i <= endIndex)
						{
							FuelPoint beginPoint = sampledPoints[candidate.OriginalBeginIndex];
							// Example for the first candidate, with OriginalBeginIndex 3, EndIndex
							// 5, OriginalEndIndex 7, 40 L at index 3 and 90 L at index 7. Points 3
							// and 4 become 40 L, then (40 L, t5) and (90 L, t5) are written, and
							// points 6 and 7 become 90 L. The candidate ends with BeginIndex 5 and
							// EndIndex 6.
							if (i == endIndex)
							{
								FuelPoint eventPoint = sampledPoints[endIndex];
								FuelPoint originalEndPoint = sampledPoints[candidate.OriginalEndIndex];
								FuelPoint beginVolumePoint = new FuelPoint(beginPoint.VolumeL, eventPoint.Timestamp);
								adjustedPoints.Add(beginVolumePoint);
								point = new FuelPoint(originalEndPoint.VolumeL, eventPoint.Timestamp);
								// candidateIndex is the shift for points inserted by earlier
								// steps. After this, BeginIndex marks the inserted begin-level
								// point and EndIndex marks the step point right after it.
								candidate.BeginIndex = candidate.EndIndex + candidateIndex;
								candidate.EndIndex += candidateIndex + 1;
							}
							else
							{
								point = new FuelPoint(beginPoint.VolumeL, point.Timestamp);
							}
						}
						else if (i <= candidate.OriginalEndIndex)
						{
							point = new FuelPoint(sampledPoints[candidate.OriginalEndIndex].VolumeL, point.Timestamp);
						}
					}
				}
				adjustedPoints.Add(point);
			}
			return new IxvozoV5FuelData(candidates, fuelData.RawPoints, adjustedPoints);
		}
	}
}
