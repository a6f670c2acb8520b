/*
 * Drops event candidates whose volume change is too slow to be a real event, with extra handling
 * for defueling while the motor is off. Fuelings up to 10% of the tank are kept as they are, and
 * larger ones must exceed a rate threshold. Defuelings are kept when flagged earlier, when the
 * motor was off for more than two thirds of the event and the drop exceeds
 * MaxMotorOffLegalVolumeDecayL, or when the volume falls fast enough. Any other event type is
 * dropped. A motor period cursor shared across candidates walks the periods once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
	internal sealed class MotorModesAwareConsumptionSpeedFilter : IIxvozoFuelFilter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
		{
			IReadOnlyList<IxvozoV5FuelEventCandidate> candidates = fuelData.Candidates;
			IReadOnlyList<FuelPoint> sampledPoints = fuelData.SampledPoints;
			double maxFuelingVolumeL = parameters.TankVolumeL * 0.1;
			IReadOnlyList<MotorPeriod> motorPeriods = trackData.MotorPeriods;
			int motorPeriodIndex = 0;
			double maxMotorOffLegalVolumeDecayL = parameters.MaxMotorOffLegalVolumeDecayL;
			List<IxvozoV5FuelEventCandidate> filteredCandidates = new List<IxvozoV5FuelEventCandidate>(candidates.Count);
			foreach (IxvozoV5FuelEventCandidate candidate in candidates)
			{
				FuelPoint beginPoint = sampledPoints[candidate.OriginalBeginIndex];
				FuelPoint endPoint = sampledPoints[candidate.OriginalEndIndex];
				double volumeChange = endPoint.VolumeL - beginPoint.VolumeL;
				DateTimeRange eventRange = new DateTimeRange(beginPoint.Timestamp, endPoint.Timestamp);
				// A zero-length event divides by zero minutes in double arithmetic, which gives an
				// infinite rate, or NaN when the volume is also unchanged.
				double volumeLPerMinute = volumeChange / eventRange.Duration.TotalMinutes;
				if (candidate.EventType == FuelEventType.Fueling)
				{
					// Example: a 500 L tank lets 50 L through unchecked. Against a threshold of
					// 55.6 L/min, 80 L in one minute passes, while 80 L over two minutes (40
					// L/min) is dropped.
					if (volumeChange <= maxFuelingVolumeL || volumeLPerMinute > parameters.MinFuelingVolumeLPerMinuteConsumptionFilter)
					{
						filteredCandidates.Add(candidate);
					}
				}
				else
				{
					if (candidate.EventType != FuelEventType.Defueling)
					{
						continue;
					}
					if (parameters.UseSpecialRulesWhenMotorOff)
					{
						if (candidate.MotorOffDefueling)
						{
							filteredCandidates.Add(candidate);
							continue;
						}
						TimeSpan motorOffDuration = TimeSpan.Zero;
						// Periods that end at or before the event start are passed for good. The
						// loop stops at a period that starts at or after the event end, or at one
						// that reaches the event end; in both cases it does not advance, so the
						// next candidate looks at that period again.
						for (; motorPeriodIndex < motorPeriods.Count; motorPeriodIndex++)
						{
							MotorPeriod motorPeriod = motorPeriods[motorPeriodIndex];
							if (motorPeriod.Period.End <= beginPoint.Timestamp)
							{
								continue;
							}
							if (motorPeriod.Period.Begin >= endPoint.Timestamp)
							{
								break;
							}
							bool? isEngineOn = motorPeriod.IsEngineOn;
							DateTimeRange? crossRange;
							// GetValueOrDefault makes an unknown engine state count as off. Only
							// the part of the period that lies inside the event is added.
							if (!isEngineOn.GetValueOrDefault() && eventRange.TryGetCrossRange(motorPeriod.Period, out crossRange) && crossRange.HasValue)
							{
								motorOffDuration += crossRange.Value.Duration;
							}
							if (motorPeriod.Period.End >= endPoint.Timestamp)
							{
								break;
							}
						}
						// Example: motor off for 8 of 10 minutes gives 0.8, which is over the
						// two-thirds limit. The duration check keeps the ratio from dividing by
						// zero.
						if (eventRange.Duration > TimeSpan.Zero && motorOffDuration.TotalSeconds / eventRange.Duration.TotalSeconds > 0.66666666666666663 && beginPoint.VolumeL - endPoint.VolumeL > maxMotorOffLegalVolumeDecayL)
						{
							candidate.MotorOffDefueling = true;
							filteredCandidates.Add(candidate);
							continue;
						}
					}
					// Defueling rates are negative, so the rate is compared against the negated
					// minimum.
					if (volumeLPerMinute < -parameters.MinDefuelingVolumeLPerMinute)
					{
						filteredCandidates.Add(candidate);
					}
				}
			}
			return new IxvozoV5FuelData(filteredCandidates, fuelData.RawPoints, fuelData.SampledPoints);
		}
	}
}
