/*
 * Pairs a list of fuel points with the fuel events found among them. Both lists are kept by
 * reference as given, with no null check and no check that the events match the points.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.Contracts.Storage
{
    public sealed class FuelCandidateDetectionData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelCandidateDetectionData(IReadOnlyList<FuelPoint> points, IReadOnlyList<FuelEvent> events)
        {
            Points = points;
            Events = events;
        }

        public IReadOnlyList<FuelPoint> Points { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public IReadOnlyList<FuelEvent> Events { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
