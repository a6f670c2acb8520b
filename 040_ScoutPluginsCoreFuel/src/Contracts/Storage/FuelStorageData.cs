/*
 * Holds the same pairing of fuel points and fuel events as the candidate detection data, plus an
 * integer Id. All three values are set once in the constructor and stored as given.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.Contracts.Storage
{
    public sealed class FuelStorageData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelStorageData(int id, IReadOnlyList<FuelPoint> points, IReadOnlyList<FuelEvent> events)
        {
            Id = id;
            Points = points;
            Events = events;
        }

        /// <summary>
        /// The constructor does not check Id for uniqueness or sign, so any int is accepted.
        /// </summary>
        public int Id { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public IReadOnlyList<FuelPoint> Points { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public IReadOnlyList<FuelEvent> Events { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
