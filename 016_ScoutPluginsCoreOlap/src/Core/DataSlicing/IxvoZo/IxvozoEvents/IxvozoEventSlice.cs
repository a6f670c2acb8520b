/*
 * Immutable in-memory model of a fuel-event slice. IxvozoEventSlice maps a UInt16 tank key to an
 * IxvozoEventSliceTank. Each tank holds initial fueling and defueling counts and volume totals,
 * plus a list of IxvozoEventSliceEvent entries. Each entry carries an event type, a period, a
 * timestamp, three fuel volumes, an optional location and address, and the matching geofences. All
 * fields are readonly and are assigned only in constructors, so a built slice cannot be changed
 * through these types.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.Ixvozo;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents
{
    /// <summary>
    /// One fuel event. It keeps volumes at the start and end of its period plus the event's own
    /// volume, all in the order the constructor receives them.
    /// </summary>
    public class IxvozoEventSliceEvent
    {
        public readonly IxvozoFuelEventType EventType;

        public readonly DateTime PeriodBegin;
        public readonly DateTime PeriodEnd;
        public readonly DateTime Timestamp;

        public readonly Double BeginFuelVolumeL;
        public readonly Double EndFuelVolumeL;
        public readonly Double EventFuelVolumeL;

        /// <summary>
        /// Location and Address are both nullable, so an event can exist without a position or a
        /// geocoded address.
        /// </summary>
        public readonly Location? Location;
        public readonly GeocodingOlapAddress? Address;
        /// <summary>
        /// Stored as passed; the constructor does no null check, so this can be null if the caller
        /// passes null.
        /// </summary>
        public readonly IReadOnlyList<IxvozoEventGeofenceInfo> Geofences;

        public IxvozoEventSliceEvent(
            IxvozoFuelEventType eventType,
            DateTime periodBegin, DateTime periodEnd, DateTime timestamp,
            Double beginFuelL, Double endFuelL, Double eventFuelL,
            Location? location, GeocodingOlapAddress? address, IReadOnlyList<IxvozoEventGeofenceInfo> geofences)
        {
            EventType = eventType;
            PeriodBegin = periodBegin;
            PeriodEnd = periodEnd;
            Timestamp = timestamp;
            BeginFuelVolumeL = beginFuelL;
            EndFuelVolumeL = endFuelL;
            EventFuelVolumeL = eventFuelL;
            Location = location;
            Address = address;
            Geofences = geofences;
        }
    }

    /// <summary>
    /// Pairs a geofence Id with its Name. Because it is a struct, a default instance has Id 0 and a
    /// null Name.
    /// </summary>
    public struct IxvozoEventGeofenceInfo
    {
        public readonly Int32 Id;
        public readonly String Name;
        public IxvozoEventGeofenceInfo(Int32 id, String name)
        {
            Id = id;
            Name = name;
        }
    }

    public class IxvozoEventSliceTank
    {
        /// <summary>
        /// The Initial* fields are separate from Events; nothing here derives them from the event
        /// list.
        /// </summary>
        public readonly Int32 InitialFuelingCount;
        public readonly Double InitialFuelingTotalVolumeL;
        public readonly Int32 InitialDefuelingCount;
        public readonly Double InitialDefuelingTotalVolumeL;
        public readonly IReadOnlyList<IxvozoEventSliceEvent> Events;
        public IxvozoEventSliceTank(
            Int32 initialFuelingCount, Double initialFuelingTotalVolumeL,
            Int32 initialDefuelingCount, Double initialDefuelingTotalVolumeL,
            IReadOnlyList<IxvozoEventSliceEvent> events)
        {
            InitialFuelingCount = initialFuelingCount;
            InitialFuelingTotalVolumeL = initialFuelingTotalVolumeL;
            InitialDefuelingCount = initialDefuelingCount;
            InitialDefuelingTotalVolumeL = initialDefuelingTotalVolumeL;
            Events = events;
        }
    }

    public class IxvozoEventSlice : ISliceData
    {
        public readonly IReadOnlyDictionary<UInt16, IxvozoEventSliceTank> Tanks;

        public IxvozoEventSlice(IReadOnlyDictionary<UInt16, IxvozoEventSliceTank> tanks)
        {
            // A null argument becomes an empty dictionary, so Tanks is never null and callers can
            // enumerate it without checking.
            Tanks = tanks ?? new Dictionary<UInt16, IxvozoEventSliceTank>();
        }
    }
}
