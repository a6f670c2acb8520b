/*
 * Immutable record of one detected fuel event: its type, identifier, time range, single timestamp,
 * fuel volume in litres at its start and end, and a probability. All values are set once in the
 * constructor, and the private setters are not called anywhere else in the class, so an instance
 * keeps the same values after it is created.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    /// <summary>
    /// The debugger shows each instance through GetDisplayString instead of the bare type name.
    /// </summary>
    [DebuggerDisplay("{GetDisplayString()}")]
    public sealed class FuelEvent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelEvent(FuelEventType eventType, Guid id, DateTimeRange period, DateTime timestamp,
            double beginVolumeL, double endVolumeL, double probability = 1.0)
        {
            EventType = eventType;
            Id = id;
            Period = period;
            Timestamp = timestamp;
            BeginVolumeL = beginVolumeL;
            EndVolumeL = endVolumeL;
            // Probability is 1.0 when the caller omits it, and the constructor does not check its
            // range.
            Probability = probability;
        }

        public FuelEventType EventType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public Guid Id { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public DateTimeRange Period { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public DateTime Timestamp { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public double BeginVolumeL { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public double EndVolumeL { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public double Probability { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDisplayString()
        {
            // The figure in parentheses is EndVolumeL minus BeginVolumeL, so a rise from 40 to 55
            // shows as "(15: 40 -> 55)" and a drop shows as a negative number.
            return $"{EventType} ({(EndVolumeL - BeginVolumeL)}: {BeginVolumeL} -> {EndVolumeL}) at {Timestamp} [{Period}]";
        }
    }
}
