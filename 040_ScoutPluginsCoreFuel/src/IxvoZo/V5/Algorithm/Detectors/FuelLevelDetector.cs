/*
 * Turns the sampled fuel series into fueling and defueling candidates by classifying each step
 * between neighbouring points and merging runs of steps of one type. Detect calls
 * CheckFuelInterval for every pair of points, and that check's threshold grows with the step's
 * length in minutes. Each run is recorded as begin and end indices into SampledPoints, which the
 * filters later read back. Fewer than two points yield an empty list.
 */
using JetBrains.Annotations;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Detectors
{
	/// <summary>
	/// Алгоритм детектирования по уровню топлива.
	/// </summary>
	/// <seealso cref="IIxvozoCandidateDetectionAlgorithm" />
	internal sealed class FuelLevelDetector : IIxvozoCandidateDetectionAlgorithm
	{
		/// <inheritdoc />
		[NotNull]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IReadOnlyList<IxvozoV5FuelEventCandidate> Detect(
			[NotNull] IxvozoV5FuelData fuelData,
			[NotNull] IxvozoV5TrackData trackData,
			[NotNull] IxvozoV5FuelAlgorithmParameters parameters,
			[NotNull] IxvozoSettings settings,
			[NotNull] IxvozoV5CandidateParameters candidateParameters)
		{
			var points                       = fuelData.SampledPoints;
			var minFuelingVolume             = candidateParameters.MinFuelingVolumeLPerMinute;
			var minDefuelingVolume           = candidateParameters.MinDefuelingVolumeLPerMinute;
			var candidates                   = new List<IxvozoV5FuelEventCandidate>();
			// pick is the open run and is null between runs: a step with no event closes it, and a
			// typed step then opens a new one.
			IxvozoV5FuelEventCandidate pick = null;
			for (int index = 1; index < points.Count; ++index)
			{
				var fuelingType = CheckFuelInterval(points[index - 1], points[index], minFuelingVolume, minDefuelingVolume);
				if (!fuelingType.HasValue && pick == null)
				{
					continue;
				}

				if (!fuelingType.HasValue)
				{
					pick.OriginalEndIndex = index - 1;
					pick                   = null;
				}
				else if (pick == null)
				{
					// Example: steps of types Fueling, Fueling, none, Defueling over points 0 to 4
					// give Fueling 0..2 and Defueling 3..4.
					pick = new IxvozoV5FuelEventCandidate {EventType = fuelingType.Value, OriginalBeginIndex = index - 1, OriginalEndIndex = index};
					candidates.Add(pick);
				}
				else if (pick.EventType != fuelingType.Value)
				{
					// A direct switch of type closes the old run one point back, so the two
					// candidates share point index-1 as their boundary.
					pick.OriginalEndIndex = index - 1;
					pick                  = new IxvozoV5FuelEventCandidate {EventType = fuelingType.Value, OriginalBeginIndex = index - 1, OriginalEndIndex = index};
					candidates.Add(pick);
				}
				else
				{
					pick.OriginalEndIndex = index;
				}
			}

			return candidates;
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
			// A volume that has not changed at all is never an event, whatever the length of the
			// interval.
			if (Math.Abs(deltaVolume - 0) < double.Epsilon)
			{
				return null;
			}

			var intervalValue = (endPoint.Timestamp - beginPoint.Timestamp).TotalMinutes;
			if (deltaVolume > 0)
			{
				// The threshold is rate times minutes. A 5 minute step at 1 L/min needs a rise
				// above 5 L, so exactly 5 L gives null. A zero-length step makes any change count.
				var eventValue = intervalValue * minFuelingVolumeLPerMinute;
				return Math.Abs(deltaVolume) <= eventValue ? (FuelEventType?)null : FuelEventType.Fueling;
			}

			if (deltaVolume < 0)
			{
				var eventValue = intervalValue * minDefuelingVolumeLPerMinute;
				return Math.Abs(deltaVolume) <= eventValue ? (FuelEventType?)null : FuelEventType.Defueling;
			}

			// Reached only when the difference is NaN.
			return null;
		}
	}
}
