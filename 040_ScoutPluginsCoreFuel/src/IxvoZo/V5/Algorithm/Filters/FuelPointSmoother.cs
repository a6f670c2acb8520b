/*
 * Smooths the volume series with an exponential filter that is applied separately to each stretch
 * between events, so the smoothing never carries across a step. For each candidate, the stretch
 * runs from the previous candidate's EndIndex (0 for the first) up to its BeginIndex, and then the
 * unfiltered point at BeginIndex is appended. A last stretch runs from the final EndIndex to the
 * end of the list. Candidates and raw points pass through unchanged.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
	internal sealed class FuelPointSmoother : IIxvozoFuelFilter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
		{
			IReadOnlyList<FuelPoint> sampledPoints = fuelData.SampledPoints;
			IReadOnlyList<IxvozoV5FuelEventCandidate> candidates = fuelData.Candidates;
			List<FuelPoint> smoothedPoints = new List<FuelPoint>(sampledPoints.Count);
			IxvozoV5FuelEventCandidate prevFuelEvent = null;
			for (int i = 0; i < candidates.Count; i++)
			{
				IxvozoV5FuelEventCandidate candidate = candidates[i];
				int beginIndex = prevFuelEvent?.EndIndex ?? 0;
				int endIndex = candidate.BeginIndex;
				IReadOnlyList<FuelPoint> filteredPoints = ApplyExponentialFiltration(sampledPoints, beginIndex, endIndex, 0.15, parameters.FuelCalculator);
				smoothedPoints.AddRange(filteredPoints);
				// Points strictly between a candidate's BeginIndex and EndIndex are not copied, so
				// the output loses those points for each candidate.
				smoothedPoints.Add(sampledPoints[endIndex]);
				prevFuelEvent = candidate;
			}
			// With no candidates, this tail covers the whole list as a single stretch.
			int tailBeginIndex = prevFuelEvent?.EndIndex ?? 0;
			int tailEndIndex = sampledPoints.Count;
			IReadOnlyList<FuelPoint> tailPoints = ApplyExponentialFiltration(sampledPoints, tailBeginIndex, tailEndIndex, 0.15, parameters.FuelCalculator);
			smoothedPoints.AddRange(tailPoints);
			return new IxvozoV5FuelData(fuelData.Candidates, fuelData.RawPoints, smoothedPoints);
		}

		/// <summary>
		/// Returns an empty list when beginIndex is not below endIndex.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IReadOnlyList<FuelPoint> ApplyExponentialFiltration(IReadOnlyList<FuelPoint> sampledPoints, int beginIndex, int endIndex, double coeff, IFuelCalculator fuelCalculator)
		{
			double? previousVolume = null;
			List<FuelPoint> filteredPoints = new List<FuelPoint>(sampledPoints.Count);
			for (int i = beginIndex; i < endIndex; i++)
			{
				FuelPoint fuelPoint = sampledPoints[i];
				// The first point of each stretch seeds the filter and is kept unchanged.
				if (!previousVolume.HasValue)
				{
					filteredPoints.Add(fuelPoint);
					previousVolume = fuelPoint.VolumeL;
					continue;
				}
				// With coeff 0.15, a filtered 100 L followed by a raw 110 L gives 0.15 × 110 +
				// 0.85 × 100 = 101.5 L.
				double volume = coeff * fuelPoint.VolumeL + (1.0 - coeff) * previousVolume.Value;
				if (fuelCalculator != null)
				{
					// The normalized value, not the raw blend, is carried into the next step.
					volume = fuelCalculator.NormalizeFuelVolumeL(volume);
				}
				previousVolume = volume;
				filteredPoints.Add(new FuelPoint(volume, fuelPoint.Timestamp));
			}
			return filteredPoints;
		}
	}
}
