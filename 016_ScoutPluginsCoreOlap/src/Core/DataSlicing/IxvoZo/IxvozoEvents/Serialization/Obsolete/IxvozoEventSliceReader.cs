/*
 * Rebuilds a fuel-event slice from a versioned binary stream. Read takes a leading format version,
 * derives from it which optional fields exist, then reads a count of tanks, each prefixed by a
 * UInt16 id. ReadTank reads each tank's initial fueling and defueling totals and its events, using
 * ReadEvent for versions below 4 and ReadEventV4 for version 4; the only difference between the
 * two is an address distance field. Event timestamps are stored as offsets and rebuilt against the
 * sliceTimestamp the caller passes in. Each read consumes the next bytes, so reordering any read
 * shifts every later field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.Ixvozo;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents.Serialization.Obsolete
{
    /// <summary>
    /// Has no fields, so one instance can read any number of slices.
    /// </summary>
    internal class IxvozoEventSliceReader
    {
        /// <summary>
        /// Returns null for a null reader instead of throwing; otherwise it consumes one whole
        /// slice from the reader's current position.
        /// </summary>
        public IxvozoEventSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if(reader == null)
                return null;

            var version = reader.ReadByte();
            // Versions 0 to 4 are accepted, and anything newer throws SerializationException
            // before any tank is read. There is no lower bound, so version 0 is read exactly like
            // version 1.
            if(version > 4)
                throw new SerializationException();

            // Geofence lists exist from version 2 and an explicit event volume from version 3; for
            // example, version 2 gives hasGeofences true and hasEventVolume false.
            var hasGeofences = (version >= 2);
            var hasEventVolume = (version >= 3);

            var tanksCount = reader.ReadInt32();
            var tanks = new Dictionary<UInt16, IxvozoEventSliceTank>(tanksCount);
            for(var i = 0; i < tanksCount; i++)
            {
                var id = reader.ReadUInt16();
                var tank = ReadTank(reader, sliceTimestamp, hasEventVolume, hasGeofences, version);
                // Indexer assignment means a repeated id replaces the earlier tank instead of
                // throwing, so the dictionary can end up with fewer entries than tanksCount.
                tanks[id] = tank;
            }

            return new IxvozoEventSlice(tanks);
        }

        /// <summary>
        /// Per-tank order is fueling count, fueling volume, defueling count, defueling volume, then
        /// the event count and the events.
        /// </summary>
        private static IxvozoEventSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp, bool hasEventVolume, bool hasGeofences, byte version)
        {
            var initialFuelingCount = reader.ReadInt32();
            var initialFuelingTotalVolumeLitres = reader.ReadDouble();
            var initialDefuelingCount = reader.ReadInt32();
            var initialDefuelingTotalVolumeLitres = reader.ReadDouble();
            var eventCount = reader.ReadInt32();
            var events = new IxvozoEventSliceEvent[eventCount];
            // Read has already rejected versions above 4, so one of these two branches always
            // runs.
            if(version < 4)
            {
                for(var i = 0; i < eventCount; i++)
                    events[i] = ReadEvent(reader, sliceTimestamp, hasEventVolume, hasGeofences);
            }
            else if(version == 4)
            {
                for(var i = 0; i < eventCount; i++)
                    events[i] = ReadEventV4(reader, sliceTimestamp, hasEventVolume, hasGeofences);
            }

            return new IxvozoEventSliceTank(initialFuelingCount, initialFuelingTotalVolumeLitres, initialDefuelingCount, initialDefuelingTotalVolumeLitres, events);
        }

        /// <summary>
        /// Reads one event in the pre-version-4 layout, where an address has no distance.
        /// </summary>
        private static IxvozoEventSliceEvent ReadEvent(OlapReader reader, SliceTimestamp sliceTimestamp, bool hasEventVolume, bool hasGeofences)
        {
            var eventType = (IxvozoFuelEventType) reader.ReadByte();
            var periodBegin = reader.ReadDateTime();
            var periodEnd = reader.ReadDateTime();
            var offset = reader.ReadSliceTimeOffset();
            // The stored offset is relative to the slice, so the absolute timestamp is
            // sliceTimestamp plus the offset.
            var timestamp = sliceTimestamp + offset;

            var beginFuelVolumeLitres = reader.ReadDouble();
            var endFuelVolumeLitres = reader.ReadDouble();
            double eventFuelVolumeLitres;
            // Before version 3 the event volume is not stored and is derived as the absolute level
            // change; for example, begin 40 and end 65 litres give 25.
            if(hasEventVolume)
                eventFuelVolumeLitres = reader.ReadDouble();
            else
                eventFuelVolumeLitres = Math.Abs(endFuelVolumeLitres - beginFuelVolumeLitres);

            // Location, address and geofences stay null when their presence flags are false.
            // Geofences are read only under an address, so an event with a location but no address
            // keeps a null list.
            Location? location = null;
            GeocodingOlapAddress? address = null;
            List<IxvozoEventGeofenceInfo> geofences = null;
            if(reader.ReadBoolean())
            {
                var latitude = reader.ReadDouble();
                var longitude = reader.ReadDouble();
                location = new Location(latitude, longitude);

                if(reader.ReadBoolean())
                {
                    var type = (GeocodingOlapAddressType) reader.ReadByte();
                    var addressText = reader.ReadString();
                    // This layout has no distance, so it is set to 0.
                    address = new GeocodingOlapAddress(type, addressText, 0);

                    // Before version 2 an event with an address gets an empty, non-null list,
                    // unlike an event without an address.
                    if(hasGeofences)
                    {
                        var geofenceCount = reader.ReadLength();
                        geofences = new List<IxvozoEventGeofenceInfo>(geofenceCount);
                        for(var i = 0; i < geofenceCount; i++)
                        {
                            var id = reader.ReadInt32();
                            var name = reader.ReadString();
                            geofences.Add(new IxvozoEventGeofenceInfo(id, name));
                        }
                    }
                    else
                        geofences = new List<IxvozoEventGeofenceInfo>();
                }
            }

            return new IxvozoEventSliceEvent(eventType, periodBegin, periodEnd, timestamp, beginFuelVolumeLitres, endFuelVolumeLitres, eventFuelVolumeLitres, location, address, geofences);
        }

        /// <summary>
        /// Same layout as ReadEvent, except that each address is followed by a distance double. It
        /// runs only for version 4, so hasEventVolume and hasGeofences are always true here and the
        /// fallback branches do not run.
        /// </summary>
        private static IxvozoEventSliceEvent ReadEventV4(OlapReader reader, SliceTimestamp sliceTimestamp, bool hasEventVolume, bool hasGeofences)
        {
            var eventType = (IxvozoFuelEventType) reader.ReadByte();
            var periodBegin = reader.ReadDateTime();
            var periodEnd = reader.ReadDateTime();
            var offset = reader.ReadSliceTimeOffset();
            var timestamp = sliceTimestamp + offset;

            var beginFuelVolumeLitres = reader.ReadDouble();
            var endFuelVolumeLitres = reader.ReadDouble();
            double eventFuelVolumeLitres;
            if(hasEventVolume)
                eventFuelVolumeLitres = reader.ReadDouble();
            else
                eventFuelVolumeLitres = Math.Abs(endFuelVolumeLitres - beginFuelVolumeLitres);

            Location? location = null;
            GeocodingOlapAddress? address = null;
            List<IxvozoEventGeofenceInfo> geofences = null;
            if(reader.ReadBoolean())
            {
                var latitude = reader.ReadDouble();
                var longitude = reader.ReadDouble();
                location = new Location(latitude, longitude);

                if(reader.ReadBoolean())
                {
                    var type = (GeocodingOlapAddressType) reader.ReadByte();
                    var addressText = reader.ReadString();
                    // The distance sits between the address text and the geofence count. Reading
                    // it anywhere else would misalign every later field.
                    var distance = reader.ReadDouble();
                    address = new GeocodingOlapAddress(type, addressText, distance);

                    if(hasGeofences)
                    {
                        var geofenceCount = reader.ReadLength();
                        geofences = new List<IxvozoEventGeofenceInfo>(geofenceCount);
                        for(var i = 0; i < geofenceCount; i++)
                        {
                            var id = reader.ReadInt32();
                            var name = reader.ReadString();
                            geofences.Add(new IxvozoEventGeofenceInfo(id, name));
                        }
                    }
                    else
                        geofences = new List<IxvozoEventGeofenceInfo>();
                }
            }

            return new IxvozoEventSliceEvent(eventType, periodBegin, periodEnd, timestamp, beginFuelVolumeLitres, endFuelVolumeLitres, eventFuelVolumeLitres, location, address, geofences);
        }
    }
}
