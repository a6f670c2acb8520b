/*
 * Checks each candidate that is not a fueling against the motor periods flagged as active work,
 * and keeps every fueling. It sums the time the candidate's span overlaps such periods and keeps
 * the candidate only when the overlap is below two thirds of the span. A single cursor into the
 * periods moves forward across all candidates; once it passes the last period, the remaining
 * candidates are kept unchecked. With no motor periods or no candidates, the input is returned as
 * it is.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
    /// <summary>
    /// Срабатывает на иступления запрещяющие слив.
    /// </summary>
    internal sealed class MotorPeriodFilter : IIxvozoFuelFilter
    {
        [MethodImpl( MethodImplOptions.NoInlining )]
        public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
        {
            if ( trackData.MotorPeriods == null || trackData.MotorPeriods.Count == 0 || fuelData.Candidates.Count == 0 )
            {
                return fuelData;
            }

            var acceptedCandidates = new List<IxvozoV5FuelEventCandidate>( fuelData.Candidates.Count );
            var motorPeriodIndex   = 0;
            foreach ( var candidate in fuelData.Candidates )
            {
                if ( candidate.EventType == FuelEventType.Fueling )
                {
                    //Фильтр срабатывает только на события типа слив.
                    acceptedCandidates.Add( candidate );
                    continue;
                }

                if ( motorPeriodIndex >= trackData.MotorPeriods.Count )
                {
                    //Вышли из диапазона известных периодов движения
                    //=> оюрабатывать нечего
                    acceptedCandidates.Add(candidate);
                    continue;
                }

                var beginFuelPoint = fuelData.SampledPoints[ candidate.OriginalBeginIndex ];
                var endFuelPoint   = fuelData.SampledPoints[ candidate.OriginalEndIndex ];
                var fuelRange      = new DateTimeRange( beginFuelPoint.Timestamp, endFuelPoint.Timestamp );
                // Keeping a zero-length span here also stops the ratio below from dividing by
                // zero.
                if ( fuelRange.Duration == TimeSpan.Zero )
                {
                    //Даже не знаю что это. Но для захода в фильтр не катит.
                    acceptedCandidates.Add( candidate );
                    continue;
                }

                //Отсекаем слив, если в периоде слива
                // слишком мало движения
                TimeSpan motorDuration = TimeSpan.Zero;
                for (; motorPeriodIndex < trackData.MotorPeriods.Count; motorPeriodIndex++)
                {
                    var motorPeriod = trackData.MotorPeriods[motorPeriodIndex];
                    // Periods without active work, whether false or null, are skipped, and the
                    // cursor passes them for good, as it does periods ending at or before the
                    // span's begin.
                    if (motorPeriod.IsActiveWork != true)
                    {
                        continue;
                    }

                    if ( motorPeriod.Period.End <= fuelRange.Begin )
                    {
                        continue;
                    }

                    // A period starting at or after the span's end breaks without advancing the
                    // cursor, so the next candidate sees it again.
                    if ( motorPeriod.Period.Begin >= fuelRange.End )
                    {
                        break;
                    }

                    DateTimeRange? commonRange;
                    if ( fuelRange.TryGetCrossRange( motorPeriod.Period, out commonRange ) && commonRange.HasValue )
                    {
                        motorDuration += commonRange.Value.Duration;
                    }

                    // A period running past the drain's end is kept for the next drain as well.
                    if ( motorPeriod.Period.End > fuelRange.End )
                    {
                        break;
                    }
                }

                // For a 30 minute span, 15 minutes of active work gives 0.5 and the candidate
                // stays; 25 minutes gives about 0.83 and it is dropped.
                if ( motorDuration.TotalSeconds / fuelRange.Duration.TotalSeconds < 2.0 / 3 )
                {
                    acceptedCandidates.Add( candidate );
                }
            }

            return new IxvozoV5FuelData( acceptedCandidates, fuelData.RawPoints, fuelData.SampledPoints );
        }
    }
}
