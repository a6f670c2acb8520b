/*
 * Serializes a fuel-event slice in format version 4, choosing between two event layouts by how
 * many events the whole slice holds. Write emits the version byte, the tank count and a layout
 * flag. With five or more events it scans every event for minimum and maximum values, writes those
 * ranges, and then writes each tank through the range-aware writer overloads. Otherwise it writes
 * each tank with plain values through WriteTank, WriteEvents and WriteEvent. Both paths write
 * tanks in dictionary enumeration order, each preceded by its UInt16 key, and store every event
 * timestamp as an offset from the sliceTimestamp passed to Write.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using Scout.Plugins.Core.Olap.DataSlicing;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents.Serialization.Standard
{
    /// <summary>
    /// Has no instance state beyond two constants, and all helpers are static.
    /// </summary>
    internal class IxvozoEventSliceWriter
    {
        /// <summary>
        /// Written as the first byte of every slice, whichever layout follows.
        /// </summary>
        private const byte Version = 4;
        /// <summary>
        /// Threshold on the total event count across all tanks, not on any single tank.
        /// </summary>
        private const int AdaptiveWriteMinEventsRequiered = 5;


        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoEventSlice slice)
        {
            // A null writer or slice writes nothing at all, not even the version byte.
            if(writer == null || slice == null)
                return;

            writer.WriteByte(Version);
            writer.WriteCount(slice.Tanks.Count);
            // Tanks whose event list is null count as zero events.
            var sliceEventsCount = 0;
            foreach(var tank in slice.Tanks)
            {
                sliceEventsCount += tank.Value.Events == null ? 0 : tank.Value.Events.Count;
            }

            // For example, tanks with 3 and 1 events give 4, so the ordinary layout is used; 3 and
            // 2 give 5 and select the adaptive layout.
            var isAdaptive = sliceEventsCount >= AdaptiveWriteMinEventsRequiered;
            // The flag follows the tank count, so the chosen layout is recorded before any tank
            // data.
            writer.WriteBoolean(isAdaptive);

            if(isAdaptive)
            {
                // Bounds are written before any tank, so every range precedes the values written
                // against it. WriteAdaptive must get the same bounds that were written.
                IxvozoEventSliceBoundsInfo boundsInfo = CreateBoundsInfo(slice.Tanks);
                WriteBoundsInfo(writer, boundsInfo);
                WriteAdaptive(writer, boundsInfo, sliceTimestamp, slice.Tanks);
            }
            else
                WriteOrdinary(writer, sliceTimestamp, slice.Tanks);
        }


        /// <summary>
        /// Writes the tank's initial totals as count, volume, count, volume, then its events; a
        /// null event list is written as zero events.
        /// </summary>
        private static void WriteTank(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoEventSliceTank tank)
        {
            writer.WriteCount(tank.InitialFuelingCount);
            writer.WriteDouble(tank.InitialFuelingTotalVolumeL);
            writer.WriteCount(tank.InitialDefuelingCount);
            writer.WriteDouble(tank.InitialDefuelingTotalVolumeL);

            WriteEvents(writer, sliceTimestamp, tank.Events ?? new IxvozoEventSliceEvent[0]);
        }

        private static void WriteEvents(OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyList<IxvozoEventSliceEvent> events)
        {
            var eventsCount = events.Count;
            writer.WriteCount(eventsCount);

            for(var i = 0; i < eventsCount; i++)
            {
                WriteEvent(writer, sliceTimestamp, events[i]);
            }
        }

        /// <summary>
        /// Event layout of the ordinary path. The event volume is always written explicitly, and
        /// the timestamp becomes an offset from the slice timestamp.
        /// </summary>
        private static void WriteEvent(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoEventSliceEvent ixvozoEventSliceEvent)
        {
            writer.WriteByte((byte) ixvozoEventSliceEvent.EventType);
            writer.WriteDateTime(ixvozoEventSliceEvent.PeriodBegin);
            writer.WriteDateTime(ixvozoEventSliceEvent.PeriodEnd);
            writer.WriteSliceTimeOffset(ixvozoEventSliceEvent.Timestamp - sliceTimestamp);
            writer.WriteDouble(ixvozoEventSliceEvent.BeginFuelVolumeL);
            writer.WriteDouble(ixvozoEventSliceEvent.EndFuelVolumeL);
            writer.WriteDouble(ixvozoEventSliceEvent.EventFuelVolumeL);

            writer.WriteBoolean(ixvozoEventSliceEvent.Location.HasValue);
            // Without a location, nothing more is written for the event: no address flag and no
            // geofences.
            if(!ixvozoEventSliceEvent.Location.HasValue)
                return;

            writer.WriteLocation(ixvozoEventSliceEvent.Location.Value);

            writer.WriteBoolean(ixvozoEventSliceEvent.Address.HasValue);
            if(ixvozoEventSliceEvent.Address.HasValue)
            {
                writer.WriteByte((byte) ixvozoEventSliceEvent.Address.Value.Type);
                writer.WriteString(ixvozoEventSliceEvent.Address.Value.AddressText);
                writer.WriteDouble(ixvozoEventSliceEvent.Address.Value.Distance); // Version 4
            }

            // The geofence count and id/name pairs follow whenever there is a location, whether or
            // not an address was written. Geofences must not be null here, because its Count is
            // read without a check.
            writer.WriteCount(ixvozoEventSliceEvent.Geofences.Count);
            foreach(var geofence in ixvozoEventSliceEvent.Geofences)
            {
                writer.WriteInt32(geofence.Id);
                writer.WriteString(geofence.Name);
            }
        }


        /// <summary>
        /// Scans every event of every tank once and tracks a minimum and maximum for each bounded
        /// field. Each nullable starts unset, so the first event seeds both the min and the max.
        /// </summary>
        private static IxvozoEventSliceBoundsInfo CreateBoundsInfo(IReadOnlyDictionary<UInt16, IxvozoEventSliceTank> tanks)
        {
            long? periodBeginMinTicks = null;
            long? periodBeginMaxTicks = null;
            long? periodEndMinTicks = null;
            long? periodEndMaxTicks = null;
            double? beginFuelVolumeMinLitres = null;
            double? beginFuelVolumeMaxLitres = null;
            double? endFuelVolumeMinLitres = null;
            double? endFuelVolumeMaxLitres = null;
            double? latitudeMin = null;
            double? latitudeMax = null;
            double? longitudeMin = null;
            double? longitudeMax = null;
            int? geofenceCountMin = null;
            int? geofenceCountMax = null;
            foreach(var tank in tanks)
            {
                // A null event list is treated as empty.
                foreach(var ixvozoEvent in tank.Value.Events ?? new IxvozoEventSliceEvent[0])
                {
                    if(!periodBeginMinTicks.HasValue || periodBeginMinTicks.Value > ixvozoEvent.PeriodBegin.Ticks)
                        periodBeginMinTicks = ixvozoEvent.PeriodBegin.Ticks;
                    if(!periodBeginMaxTicks.HasValue || periodBeginMaxTicks.Value < ixvozoEvent.PeriodBegin.Ticks)
                        periodBeginMaxTicks = ixvozoEvent.PeriodBegin.Ticks;
                    if(!periodEndMinTicks.HasValue || periodEndMinTicks > ixvozoEvent.PeriodEnd.Ticks)
                        periodEndMinTicks = ixvozoEvent.PeriodEnd.Ticks;
                    if(!periodEndMaxTicks.HasValue || periodEndMaxTicks < ixvozoEvent.PeriodEnd.Ticks)
                        periodEndMaxTicks = ixvozoEvent.PeriodEnd.Ticks;
                    if(!beginFuelVolumeMinLitres.HasValue || beginFuelVolumeMinLitres.Value > ixvozoEvent.BeginFuelVolumeL)
                        beginFuelVolumeMinLitres = ixvozoEvent.BeginFuelVolumeL;
                    if(!beginFuelVolumeMaxLitres.HasValue || beginFuelVolumeMaxLitres.Value < ixvozoEvent.BeginFuelVolumeL)
                        beginFuelVolumeMaxLitres = ixvozoEvent.BeginFuelVolumeL;
                    if(!endFuelVolumeMinLitres.HasValue || endFuelVolumeMinLitres.Value > ixvozoEvent.EndFuelVolumeL)
                        endFuelVolumeMinLitres = ixvozoEvent.EndFuelVolumeL;
                    if(!endFuelVolumeMaxLitres.HasValue || endFuelVolumeMaxLitres.Value < ixvozoEvent.EndFuelVolumeL)
                        endFuelVolumeMaxLitres = ixvozoEvent.EndFuelVolumeL;
                    // Only events with a location feed the latitude and longitude ranges. If none
                    // has one, all four stay unset and become 0.
                    if(ixvozoEvent.Location.HasValue)
                    {
                        if(!latitudeMin.HasValue || latitudeMin.Value > ixvozoEvent.Location.Value.Latitude)
                            latitudeMin = ixvozoEvent.Location.Value.Latitude;
                        if(!latitudeMax.HasValue || latitudeMax.Value < ixvozoEvent.Location.Value.Latitude)
                            latitudeMax = ixvozoEvent.Location.Value.Latitude;
                        if(!longitudeMin.HasValue || longitudeMin.Value > ixvozoEvent.Location.Value.Longitude)
                            longitudeMin = ixvozoEvent.Location.Value.Longitude;
                        if(!longitudeMax.HasValue || longitudeMax.Value < ixvozoEvent.Location.Value.Longitude)
                            longitudeMax = ixvozoEvent.Location.Value.Longitude;
                    }
                    // Geofence counts come from every event, including events without a location
                    // whose geofences are never written. Geofences must therefore be non-null on
                    // every event in this path.
                    if(!geofenceCountMin.HasValue || geofenceCountMin.Value > ixvozoEvent.Geofences.Count)
                        geofenceCountMin = ixvozoEvent.Geofences.Count;
                    if(!geofenceCountMax.HasValue || geofenceCountMax.Value < ixvozoEvent.Geofences.Count)
                        geofenceCountMax = ixvozoEvent.Geofences.Count;
                }
            }
            // Ticks become whole milliseconds by integer division, which drops the sub-millisecond
            // part; for example, 12,345,678 ticks become 1,234 ms. A range that was never seen
            // falls back to 0. This runs only when at least five events exist, so the time, volume
            // and geofence ranges are always seen.
            return new IxvozoEventSliceBoundsInfo
            {
                PeriodBeginMinMs = periodBeginMinTicks.HasValue ? periodBeginMinTicks.Value / TimeSpan.TicksPerMillisecond : 0,
                PeriodBeginMaxMs = periodBeginMaxTicks.HasValue ? periodBeginMaxTicks.Value / TimeSpan.TicksPerMillisecond : 0,
                PeriodEndMinMs = periodEndMinTicks.HasValue ? periodEndMinTicks.Value / TimeSpan.TicksPerMillisecond : 0,
                PeriodEndMaxMs = periodEndMaxTicks.HasValue ? periodEndMaxTicks.Value / TimeSpan.TicksPerMillisecond : 0,
                BeginFuelVolumeMinL = beginFuelVolumeMinLitres.HasValue ? beginFuelVolumeMinLitres.Value : 0,
                BeginFuelVolumeMaxL = beginFuelVolumeMaxLitres.HasValue ? beginFuelVolumeMaxLitres.Value : 0,
                EndFuelVolumeMinL = endFuelVolumeMinLitres.HasValue ? endFuelVolumeMinLitres.Value : 0,
                EndFuelVolumeMaxL = endFuelVolumeMaxLitres.HasValue ? endFuelVolumeMaxLitres.Value : 0,
                LatitudeMin = latitudeMin.HasValue ? latitudeMin.Value : 0,
                LatitudeMax = latitudeMax.HasValue ? latitudeMax.Value : 0,
                LongitudeMin = longitudeMin.HasValue ? longitudeMin.Value : 0,
                LongitudeMax = longitudeMax.HasValue ? longitudeMax.Value : 0,
                GeofenceCountMin = geofenceCountMin.HasValue ? geofenceCountMin.Value : 0,
                GeofenceCountMax = geofenceCountMax.HasValue ? geofenceCountMax.Value : 0
            };
        }

        /// <summary>
        /// Writes fourteen values in a fixed order, and they must be read back in that order: four
        /// 64-bit millisecond times, eight doubles for the volume and coordinate ranges, then the
        /// two geofence counts.
        /// </summary>
        private static void WriteBoundsInfo(OlapWriter writer, IxvozoEventSliceBoundsInfo boundsInfo)
        {
            writer.WriteInt64(boundsInfo.PeriodBeginMinMs);
            writer.WriteInt64(boundsInfo.PeriodBeginMaxMs);
            writer.WriteInt64(boundsInfo.PeriodEndMinMs);
            writer.WriteInt64(boundsInfo.PeriodEndMaxMs);
            writer.WriteDouble(boundsInfo.BeginFuelVolumeMinL);
            writer.WriteDouble(boundsInfo.BeginFuelVolumeMaxL);
            writer.WriteDouble(boundsInfo.EndFuelVolumeMinL);
            writer.WriteDouble(boundsInfo.EndFuelVolumeMaxL);
            writer.WriteDouble(boundsInfo.LatitudeMin);
            writer.WriteDouble(boundsInfo.LatitudeMax);
            writer.WriteDouble(boundsInfo.LongitudeMin);
            writer.WriteDouble(boundsInfo.LongitudeMax);
            writer.WriteCount(boundsInfo.GeofenceCountMin);
            writer.WriteCount(boundsInfo.GeofenceCountMax);
        }

        /// <summary>
        /// Writes every tank in the adaptive layout. Each bounded field is passed with its range
        /// and, for doubles, the matching places count constant from CoreValdiationSliceDataBounds.
        /// </summary>
        private static void WriteAdaptive(OlapWriter writer, IxvozoEventSliceBoundsInfo boundsInfo, SliceTimestamp sliceTimestamp, IReadOnlyDictionary<UInt16, IxvozoEventSliceTank> tanks)
        {
            // Ranges are built once before the loop and reused for every event. They hold the same
            // values that WriteBoundsInfo has just written.
            var periodBeginBounds = new CoreValidationIntegerValueBounds(boundsInfo.PeriodBeginMinMs, boundsInfo.PeriodBeginMaxMs);
            var periodEndBounds = new CoreValidationIntegerValueBounds(boundsInfo.PeriodEndMinMs, boundsInfo.PeriodEndMaxMs);
            var beginFuelVolumeBounds = new CoreValidationRealValueBounds(boundsInfo.BeginFuelVolumeMinL, boundsInfo.BeginFuelVolumeMaxL);
            var endFuelVolumeBounds = new CoreValidationRealValueBounds(boundsInfo.EndFuelVolumeMinL, boundsInfo.EndFuelVolumeMaxL);
            var latitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LatitudeMin, boundsInfo.LatitudeMax);
            var longitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LongitudeMin, boundsInfo.LongitudeMax);
            var geofenceCountBounds = new CoreValidationIntegerValueBounds(boundsInfo.GeofenceCountMin, boundsInfo.GeofenceCountMax);
            foreach(var tank in tanks)
            {
                // Tank fields are written inline here, in the same order as WriteTank uses.
                writer.WriteUInt16(tank.Key);
                writer.WriteCount(tank.Value.InitialFuelingCount);
                writer.WriteDouble(tank.Value.InitialFuelingTotalVolumeL);
                writer.WriteCount(tank.Value.InitialDefuelingCount);
                writer.WriteDouble(tank.Value.InitialDefuelingTotalVolumeL);
                var events = tank.Value.Events ?? new IxvozoEventSliceEvent[0];
                writer.WriteCount(events.Count);
                foreach(var ixvozoEvent in events)
                {
                    writer.WriteByte((byte) ixvozoEvent.EventType);
                    // Period times are written as millisecond values against their ranges, not as
                    // DateTime values as in WriteEvent, so sub-millisecond precision is lost.
                    writer.WriteInt64(ixvozoEvent.PeriodBegin.Ticks / TimeSpan.TicksPerMillisecond, periodBeginBounds);
                    writer.WriteInt64(ixvozoEvent.PeriodEnd.Ticks / TimeSpan.TicksPerMillisecond, periodEndBounds);
                    writer.WriteSliceTimeOffset(ixvozoEvent.Timestamp - sliceTimestamp);
                    writer.WriteDouble(ixvozoEvent.BeginFuelVolumeL, beginFuelVolumeBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);
                    writer.WriteDouble(ixvozoEvent.EndFuelVolumeL, endFuelVolumeBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);
                    // The event volume has no range in the bounds info and is written as a plain
                    // double.
                    writer.WriteDouble(ixvozoEvent.EventFuelVolumeL);

                    writer.WriteBoolean(ixvozoEvent.Location.HasValue);
                    // As in WriteEvent, an event without a location writes only the false flag.
                    if(ixvozoEvent.Location.HasValue)
                    {
                        writer.WriteDouble(ixvozoEvent.Location.Value.Latitude, latitudeBounds, CoreValdiationSliceDataBounds.LatitudePlacesCount);
                        writer.WriteDouble(ixvozoEvent.Location.Value.Longitude, longitudeBounds, CoreValdiationSliceDataBounds.LongitudePlacesCount);
                        writer.WriteBoolean(ixvozoEvent.Address.HasValue);

                        if(ixvozoEvent.Address.HasValue)
                        {
                            writer.WriteByte((byte) ixvozoEvent.Address.Value.Type);
                            writer.WriteString(ixvozoEvent.Address.Value.AddressText);
                            writer.WriteDouble(ixvozoEvent.Address.Value.Distance); // Version 4
                        }

                        // The geofence count is written here as a range-aware Int32, where the
                        // ordinary path uses WriteCount. As there, it is written for every located
                        // event, with or without an address.
                        writer.WriteInt32(ixvozoEvent.Geofences.Count, geofenceCountBounds);
                        foreach(var geofence in ixvozoEvent.Geofences)
                        {
                            writer.WriteInt32(geofence.Id);
                            writer.WriteString(geofence.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ordinary layout: for each tank, its key, then its fields and events through WriteTank.
        /// </summary>
        private static void WriteOrdinary(OlapWriter writer, SliceTimestamp sliceTimestamp, IReadOnlyDictionary<UInt16, IxvozoEventSliceTank> tanks)
        {
            foreach(var tank in tanks)
            {
                writer.WriteUInt16(tank.Key);
                WriteTank(writer, sliceTimestamp, tank.Value);
            }
        }
    }
}
