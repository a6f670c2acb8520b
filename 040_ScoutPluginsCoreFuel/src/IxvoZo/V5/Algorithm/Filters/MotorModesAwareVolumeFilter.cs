/*
 * Drops fuel event candidates whose net volume change is too small. A fueling stays only when its
 * level rises by more than MinFuelingVolumeL, and a defueling only when its level falls by more
 * than MinDefuelingVolumeL. Both tests are strict, so with a 10 L minimum a rise of exactly 10 L
 * is dropped. Candidates of any other event type are dropped as well.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters
{
    internal sealed class MotorModesAwareVolumeFilter : IIxvozoFuelFilter
    {
        [MethodImpl( MethodImplOptions.NoInlining )]
        public IxvozoV5FuelData Filter(IxvozoV5FuelData fuelData, IxvozoV5TrackData trackData, IxvozoV5FuelAlgorithmParameters parameters, IxvozoSettings settings)
        {
            var sourceCandidates = fuelData.Candidates;
            var sampledPoints    = fuelData.SampledPoints;
            var acceptedCandidates = new List<IxvozoV5FuelEventCandidate>( sourceCandidates.Count );
            foreach ( var candidate in sourceCandidates )
            {
                // Only the two end points count, so a level that dips and recovers inside the
                // candidate does not affect the test.
                var beginPoint = sampledPoints[candidate.OriginalBeginIndex];
                var endPoint   = sampledPoints[candidate.OriginalEndIndex];
                if ( candidate.EventType == FuelEventType.Fueling )
                {
                    //Если заправка не прошла по критерию объема отсекаем (проезд по буеру).
                    if ( endPoint.VolumeL - beginPoint.VolumeL > parameters.MinFuelingVolumeL )
                    {
                        acceptedCandidates.Add( candidate );
                    }
                }
                else if ( candidate.EventType == FuelEventType.Defueling )
                {
                    //Если слив не прошел по критерию объема отсекаем.
                    if ( beginPoint.VolumeL - endPoint.VolumeL > parameters.MinDefuelingVolumeL )
                    {
                        acceptedCandidates.Add( candidate );
                    }
                }
            }

            return new IxvozoV5FuelData( acceptedCandidates, fuelData.RawPoints, fuelData.SampledPoints );
        }
    }
}
