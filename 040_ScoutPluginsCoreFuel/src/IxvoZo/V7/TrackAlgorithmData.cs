/*
 * Bundles four read-only lists of periods (track periods, track clusters, motor periods and
 * allowing periods) so they travel as one object. The constructor stores each list reference as
 * given, with no copying or null checks. Private setters stop outside code from reassigning the
 * properties, but a caller holding a mutable list can still change what they expose.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
    internal sealed class TrackAlgorithmData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackAlgorithmData(
            IReadOnlyList<TrackPeriod> trackPeriods,
            IReadOnlyList<TrackPeriod> trackClusters,
            IReadOnlyList<MotorPeriod> motorPeriods,
            IReadOnlyList<AllowingPeriod> allowingPeriods)
        {
            TrackPeriods = trackPeriods;
            // Clusters use the same TrackPeriod type as TrackPeriods, so only the property that
            // holds a list tells the two apart.
            TrackClusters = trackClusters;
            MotorPeriods = motorPeriods;
            AllowingPeriods = allowingPeriods;
        }

        public IReadOnlyList<TrackPeriod> TrackPeriods { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public IReadOnlyList<TrackPeriod> TrackClusters { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public IReadOnlyList<MotorPeriod> MotorPeriods { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public IReadOnlyList<AllowingPeriod> AllowingPeriods { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
