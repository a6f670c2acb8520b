/*
 * Keeps a candidate only when the net volume change between its begin and end sampled points
 * exceeds the floor for its type. Fuelings must rise above MinFuelingVolumeL and drains must fall
 * by more than MinDefuelingVolumeL. Candidates of any other type are dropped, and order is kept.
 */
using JetBrains.Annotations;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
	/// <summary>
	/// Фильтр анализа событий по конечному порогу объёма.
	/// </summary>
	/// <seealso cref="IIxvozoFuelFilter" />
	internal sealed class VolumeFilter : IIxvozoFuelFilter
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
			var filteredCandidates = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
			foreach (var candidate in candidates)
			{
				var beginPoint = points[candidate.OriginalBeginIndex];
				var endPoint   = points[candidate.OriginalEndIndex];
				// The comparison is strict: with MinFuelingVolumeL at 10, a rise of exactly 10 L
				// is dropped and 10.1 L is kept.
				if (candidate.EventType == FuelEventType.Fueling && endPoint.VolumeL - beginPoint.VolumeL > parameters.MinFuelingVolumeL)
				{
					filteredCandidates.Add(candidate);
				}
				else if (candidate.EventType == FuelEventType.Defueling && beginPoint.VolumeL - endPoint.VolumeL > parameters.MinDefuelingVolumeL)
				{
					// Drains compare begin minus end, so only a real drop larger than the floor
					// passes.
					filteredCandidates.Add(candidate);
				}
			}

			return new IxvozoV5FuelData(filteredCandidates, fuelData.RawPoints, fuelData.SampledPoints);
		}
	}
}
