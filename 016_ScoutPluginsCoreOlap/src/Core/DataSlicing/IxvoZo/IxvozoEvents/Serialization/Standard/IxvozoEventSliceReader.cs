/*
 * Turns a binary slice of fuel events, grouped by tank, back into an IxvozoEventSlice, accepting
 * data versions up to 4. Read takes the version byte, the tank count and an adaptive flag, then
 * picks one of two layouts. The ordinary layout goes through ReadOrdinary, ReadTank and ReadEvent
 * or ReadEventV4 for each record. The adaptive layout first reads a block of min/max bounds with
 * ReadBoundsInfo and then reads each event inline, passing those bounds to the reader's bounded
 * overloads. Version 2 adds geofence lists, version 3 a stored event volume, and version 4 a
 * distance after each address text.
 */
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.Core.Geocoding;
using Scout.Plugins.Core.Olap.Core.Ixvozo;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoEvents.Serialization.Standard
{
    /// <summary>
    /// Has no fields and keeps no state between calls: every method only advances the OlapReader it
    /// is given. The stream carries no field tags, so each read must happen in exactly the order
    /// shown, or every later value is taken from the wrong bytes.
    /// </summary>
    internal class IxvozoEventSliceReader
    {
        // #--# Methods #--#

        public IxvozoEventSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            // A null reader gives a null slice instead of an exception, so callers must handle a
            // null result.
            if (reader == null) 
                return null;

            // The version byte comes first in the stream and decides how every later field is
            // read.
            byte dataVersion = reader.ReadByte(); 
            
            // Only versions above 4 are rejected. Any value from 0 to 4 passes, and 0 and 1 are
            // read like version 1, with no geofences and no stored event volume.
            if (dataVersion > 4)
                throw new SerializationException("Version mismatch");

            // Before version 3 the event volume is not stored. Each event reader then computes it
            // as the absolute difference between the end and begin fuel volumes.
            bool hasEventVolumeL = dataVersion >= 3; 
            // Geofence lists exist only from version 2, and even then only for events that carry a
            // location.
            bool hasGeofences = dataVersion >= 2;
            
            // The tank count comes before the adaptive flag. In both layouts it is the number of
            // tank entries to read and the initial dictionary capacity.
            int tankCount = reader.ReadCount();

            bool isAdaptive = reader.ReadBoolean();

            // Null is never returned from here. Versions above 4 were rejected above, so exactly
            // one assignment below always runs.
            Dictionary<ushort, IxvozoEventSliceTank> tanks = null;
            
            if (isAdaptive)
            {
                // The bounds block appears only in the adaptive layout. It sits between the
                // adaptive flag and the first tank, and it is read once for the whole slice.
                IxvozoEventSliceBoundsInfo boundsInfo = ReadBoundsInfo(reader);

                // The two adaptive readers differ only in whether an address is followed by a
                // distance, which starts at version 4.
                if (dataVersion < 4)
                    tanks = ReadAdaptive(reader, boundsInfo, sliceTimestamp, tankCount, hasEventVolumeL, hasGeofences);
                else if (dataVersion == 4)
                    tanks = ReadAdaptiveV4(reader, boundsInfo, sliceTimestamp, tankCount, hasEventVolumeL, hasGeofences);
            }
            else
                tanks = ReadOrdinary(reader, sliceTimestamp, tankCount, hasEventVolumeL, hasGeofences, dataVersion);

            return new IxvozoEventSlice(tanks);
        }

        /// <summary>
        /// Reads one tank in the ordinary layout: three summary values, then a count and that many
        /// event records. The tank id comes before this data and is read by ReadOrdinary.
        /// </summary>
        private static IxvozoEventSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp, bool hasEventVolume, bool hasGeofences,
            byte dataVersion)
        {
            // This stored event count goes into the tank unchanged. It is a separate value from
            // the count of event records read below.
            int eventCount = reader.ReadCount();

            double beginFuelVolumeL = reader.ReadDouble();
            int refuelEventCount = reader.ReadCount();
            double refuelVolumeL = reader.ReadDouble();

            // This second count, held in tankCount, is the number of event records that follow. It
            // sizes the events array. A count of zero gives an empty array and reads nothing more
            // for this tank.
            int tankCount = reader.ReadCount();

            IxvozoEventSliceEvent[] events = new IxvozoEventSliceEvent[tankCount];

            // Read rejects versions above 4, so one of these branches always fills the array. For
            // version 3, both flags passed in are true.
            if (dataVersion < 4)
            {
                for (int eventIndex = 0; eventIndex < tankCount; eventIndex++)
                    events[eventIndex] = ReadEvent(reader, sliceTimestamp, hasEventVolume, hasGeofences);
            }
            else if (dataVersion == 4)
            {
                for (int eventIndex = 0; eventIndex < tankCount; eventIndex++)
                    events[eventIndex] = ReadEventV4(reader, sliceTimestamp, hasEventVolume, hasGeofences);
            }

            return new IxvozoEventSliceTank(eventCount, beginFuelVolumeL, refuelEventCount, refuelVolumeL, events);
        }

        /// <summary>
        /// Reads one event in the layout used before version 4. The order is: type byte, period
        /// begin and end, time offset, begin and end fuel volumes, an optional stored volume, then
        /// a location flag with its optional trailing data.
        /// </summary>
        private static IxvozoEventSliceEvent ReadEvent(OlapReader reader, SliceTimestamp sliceTimestamp, bool hasEventVolume, bool hasGeofences)
        {
            // The byte is cast to the event type without a range check, so an unknown value still
            // becomes an enum value.
            IxvozoFuelEventType type = (IxvozoFuelEventType)reader.ReadByte();

            DateTime periodBegin = reader.ReadDateTime();
            DateTime periodEnd = reader.ReadDateTime();

            SliceTimeOffset sliceTimeOffset = reader.ReadSliceTimeOffset();
            // The stream stores only an offset, and the absolute event time is rebuilt by adding
            // it to the slice timestamp the caller supplied.
            DateTime timestamp = sliceTimestamp + sliceTimeOffset;

            double beginFuelVolumeL = reader.ReadDouble();
            double endFuelVolumeL = reader.ReadDouble();

            double eventVolumeL;

            // Example of the computed volume: a begin volume of 120.5 and an end volume of 80.0
            // give 40.5. The result is positive whether fuel went up or down.
            if (hasEventVolume)
                eventVolumeL = reader.ReadDouble();
            else
                eventVolumeL = Math.Abs(endFuelVolumeL - beginFuelVolumeL);
            
            Location? location = null;
            GeocodingOlapAddress? geocodingOlapAddress = null;
            // The empty default ensures that an event without a location, or without geofence
            // data, gets an empty list instead of null.
            List<IxvozoEventGeofenceInfo> geofences = new List<IxvozoEventGeofenceInfo>();

            // Address and geofence data are present only after a true location flag. When the flag
            // is false, nothing more is read for this event.
            bool hasLocation = reader.ReadBoolean();

            if (hasLocation)
            {
                location = reader.ReadLocation();

                bool hasAddress = reader.ReadBoolean();

                if (hasAddress)
                {
                    // The address type is stored as one byte before its text. This layout has no
                    // distance field, so the two-argument GeocodingOlapAddress constructor is
                    // used.
                    GeocodingOlapAddressType addressType = (GeocodingOlapAddressType)reader.ReadByte();
                    string addressText = reader.ReadString();
                    geocodingOlapAddress = new GeocodingOlapAddress(addressType, addressText);
                }

                // For versions below 2, no geofence count is present in the stream, so none is
                // read here.
                if (hasGeofences)
                {
                    int geofenceCount = reader.ReadCount();

                    // The list is given its final capacity up front. A count of zero leaves it
                    // empty and skips the loop.
                    geofences = new List<IxvozoEventGeofenceInfo>(geofenceCount);

                    for (int geofenceIndex = 0; geofenceIndex < geofenceCount; geofenceIndex++)
                    {
                        int geofenceId = reader.ReadInt32();
                        string geofenceName = reader.ReadString();

                        geofences.Add(new IxvozoEventGeofenceInfo(geofenceId, geofenceName));
                    }
                }
            }

            IxvozoEventSliceEvent evt = new IxvozoEventSliceEvent(type, periodBegin, periodEnd, timestamp, beginFuelVolumeL, endFuelVolumeL,
                eventVolumeL, location, geocodingOlapAddress, geofences);
            
            return evt;
        }

        /// <summary>
        /// Same layout as ReadEvent, except that each address text is followed by a distance. It is
        /// used only for version 4 data.
        /// </summary>
        private static IxvozoEventSliceEvent ReadEventV4(OlapReader reader, SliceTimestamp sliceTimestamp, bool hasEventVolume, bool hasGeofences)
        {
            IxvozoFuelEventType type = (IxvozoFuelEventType)reader.ReadByte();

            DateTime periodBegin = reader.ReadDateTime();
            DateTime periodEnd = reader.ReadDateTime();

            SliceTimeOffset sliceTimeOffset = reader.ReadSliceTimeOffset();
            DateTime timestamp = sliceTimestamp + sliceTimeOffset;

            double beginFuelVolumeL = reader.ReadDouble();
            double endFuelVolumeL = reader.ReadDouble();

            double eventVolumeL;

            if (hasEventVolume)
                eventVolumeL = reader.ReadDouble();
            else
                eventVolumeL = Math.Abs(endFuelVolumeL - beginFuelVolumeL);

            Location? location = null;
            GeocodingOlapAddress? geocodingOlapAddress = null;
            List<IxvozoEventGeofenceInfo> geofences = new List<IxvozoEventGeofenceInfo>();

            bool hasLocation = reader.ReadBoolean();

            if (hasLocation)
            {
                location = reader.ReadLocation();

                bool hasAddress = reader.ReadBoolean();

                if (hasAddress)
                {
                    GeocodingOlapAddressType addressType = (GeocodingOlapAddressType)reader.ReadByte();
                    string addressText = reader.ReadString();
                    // This distance double is the only field that ReadEvent does not read. Leaving
                    // it out would shift every later field of the stream.
                    double distanceM = reader.ReadDouble();
                    geocodingOlapAddress = new GeocodingOlapAddress(addressType, addressText, distanceM);
                }

                if (hasGeofences)
                {
                    int geofenceCount = reader.ReadCount();

                    geofences = new List<IxvozoEventGeofenceInfo>(geofenceCount);

                    for (int geofenceIndex = 0; geofenceIndex < geofenceCount; geofenceIndex++)
                    {
                        int geofenceId = reader.ReadInt32();
                        string geofenceName = reader.ReadString();

                        geofences.Add(new IxvozoEventGeofenceInfo(geofenceId, geofenceName));
                    }
                }
            }

            IxvozoEventSliceEvent evt = new IxvozoEventSliceEvent(type, periodBegin, periodEnd, timestamp, beginFuelVolumeL, endFuelVolumeL,
                eventVolumeL, location, geocodingOlapAddress, geofences);

            return evt;
        }

        /// <summary>
        /// Reads fourteen values in fixed order. First come the min and max of period begin and
        /// period end as Int64 milliseconds. Then come begin fuel volume, end fuel volume, latitude
        /// and longitude, each as a double min and max. Last come the min and max geofence count as
        /// counts. The adaptive readers turn these pairs into bounds objects for their bounded
        /// reads.
        /// </summary>
        private static IxvozoEventSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            IxvozoEventSliceBoundsInfo result = new IxvozoEventSliceBoundsInfo();

            result.PeriodBeginMinMs = reader.ReadInt64();
            result.PeriodBeginMaxMs = reader.ReadInt64();

            result.PeriodEndMinMs = reader.ReadInt64();
            result.PeriodEndMaxMs = reader.ReadInt64();

            result.BeginFuelVolumeMinL = reader.ReadDouble();
            result.BeginFuelVolumeMaxL = reader.ReadDouble();

            result.EndFuelVolumeMinL = reader.ReadDouble();
            result.EndFuelVolumeMaxL = reader.ReadDouble();
            
            result.LatitudeMin = reader.ReadDouble();
            result.LatitudeMax = reader.ReadDouble();

            result.LongitudeMin = reader.ReadDouble();
            result.LongitudeMax = reader.ReadDouble();

            result.GeofenceCountMin = reader.ReadCount();
            result.GeofenceCountMax = reader.ReadCount();

            return result;
        }

        /// <summary>
        /// Reads the adaptive layout for versions below 4. Events are read inline instead of
        /// through ReadTank. Period times, fuel volumes, coordinates and geofence counts go through
        /// the reader's bounded overloads, while the tank summary values and the stored event
        /// volume are still read as plain values.
        /// </summary>
        private static Dictionary<ushort, IxvozoEventSliceTank> ReadAdaptive(OlapReader reader,
            IxvozoEventSliceBoundsInfo boundsInfo, SliceTimestamp sliceTimestamp, int tankCount, bool hasEventVolumeL, bool hasGeofences)
        {
            Dictionary<ushort, IxvozoEventSliceTank> tanks = new Dictionary<ushort, IxvozoEventSliceTank>(tankCount);

            // The bounds objects are built once per slice and shared by every event of every tank.
            CoreValidationIntegerValueBounds periodBeginBounds =
                new CoreValidationIntegerValueBounds(boundsInfo.PeriodBeginMinMs, boundsInfo.PeriodBeginMaxMs);

            CoreValidationIntegerValueBounds periodEndBounds =
                new CoreValidationIntegerValueBounds(boundsInfo.PeriodEndMinMs, boundsInfo.PeriodEndMaxMs);

            CoreValidationRealValueBounds beginFuelVolumeLBounds = new CoreValidationRealValueBounds(boundsInfo.BeginFuelVolumeMinL,
                boundsInfo.BeginFuelVolumeMaxL);

            CoreValidationRealValueBounds endFuelVolumeLBounds = new CoreValidationRealValueBounds(boundsInfo.EndFuelVolumeMinL, 
                boundsInfo.EndFuelVolumeMaxL);
            
            CoreValidationRealValueBounds latitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LatitudeMin, boundsInfo.LatitudeMax);
            CoreValidationRealValueBounds longitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LongitudeMin, boundsInfo.LongitudeMax);

            CoreValidationIntegerValueBounds geofenceCountBounds =
                new CoreValidationIntegerValueBounds(boundsInfo.GeofenceCountMin, boundsInfo.GeofenceCountMax);

            for (int tankIndex = 0; tankIndex < tankCount; tankIndex++)
            {
                // The tank id comes before each tank's data. If an id appears twice, the later
                // tank replaces the earlier one in the dictionary without any error.
                ushort tankId = reader.ReadUInt16();

                int eventCount = reader.ReadCount();

                double beginFuelVolumeL = reader.ReadDouble();
                int refuelEventCount = reader.ReadCount();
                double refuelVolumeL = reader.ReadDouble();

                // As in ReadTank, the stored event count and the number of event records read here
                // are separate values.
                int tankEventCount = reader.ReadCount();

                IxvozoEventSliceEvent[] events = new IxvozoEventSliceEvent[tankEventCount];

                for (int eventIndex = 0; eventIndex < tankEventCount; eventIndex++)
                {
                    IxvozoFuelEventType type = (IxvozoFuelEventType)reader.ReadByte();

                    // Period times are stored as whole milliseconds and turned into ticks by
                    // multiplying by TimeSpan.TicksPerMillisecond, which is 10,000. For example,
                    // 1,500 ms gives 15,000,000 ticks, which is 1.5 seconds after
                    // DateTime.MinValue. The resulting DateTime has an unspecified Kind.
                    DateTime periodBegin = new DateTime(reader.ReadInt64(periodBeginBounds) * TimeSpan.TicksPerMillisecond);
                    DateTime periodEnd = new DateTime(reader.ReadInt64(periodEndBounds) * TimeSpan.TicksPerMillisecond);

                    SliceTimeOffset sliceTimeOffset = reader.ReadSliceTimeOffset();
                    DateTime timestamp = sliceTimestamp + sliceTimeOffset;

                    // Fuel volumes are read with the bounds for their field and the fuel places
                    // count from CoreValdiationSliceDataBounds. Begin and end volumes use separate
                    // bounds.
                    double eventBeginFuelVolumeL = reader.ReadDouble(beginFuelVolumeLBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);
                    double endFuelVolumeL = reader.ReadDouble(endFuelVolumeLBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);

                    double eventVolumeL;

                    // Even in the adaptive layout, the stored event volume is read as a plain
                    // double with no bounds.
                    if (hasEventVolumeL)
                        eventVolumeL = reader.ReadDouble();
                    else
                        eventVolumeL = Math.Abs(endFuelVolumeL - eventBeginFuelVolumeL);

                    bool hasLocation = reader.ReadBoolean();

                    if (hasLocation)
                    {
                        // Here the location is read as two bounded doubles, latitude then
                        // longitude, instead of through ReadLocation as in the ordinary layout.
                        // Each coordinate has its own places count.
                        double latitude = reader.ReadDouble(latitudeBounds, CoreValdiationSliceDataBounds.LatitudePlacesCount);
                        double longitude = reader.ReadDouble(longitudeBounds, CoreValdiationSliceDataBounds.LongitudePlacesCount);
                        Location location = new Location(latitude, longitude);

                        bool hasAddress = reader.ReadBoolean();

                        GeocodingOlapAddress? geocodingOlapAddress = null;

                        if (hasAddress)
                        {
                            GeocodingOlapAddressType addressType = (GeocodingOlapAddressType)reader.ReadByte();
                            string addressText = reader.ReadString();

                            // Before version 4 the address has no distance, so this matches
                            // ReadEvent rather than ReadEventV4.
                            geocodingOlapAddress = new GeocodingOlapAddress(addressType, addressText);
                        }

                        List<IxvozoEventGeofenceInfo> geofences;

                        if (hasGeofences)
                        {
                            // Here the geofence count is a bounded Int32 read, while the ordinary
                            // layout uses ReadCount. Geofence ids and names are still read
                            // plainly.
                            int geofenceCount = reader.ReadInt32(geofenceCountBounds);

                            geofences = new List<IxvozoEventGeofenceInfo>(geofenceCount);

                            for (int geofenceIndex = 0; geofenceIndex < geofenceCount; geofenceIndex++)
                            {
                                int geofenceId = reader.ReadInt32();
                                string geofenceName = reader.ReadString();

                                geofences.Add(new IxvozoEventGeofenceInfo(geofenceId, geofenceName));
                            }
                        }
                        else
                            geofences = new List<IxvozoEventGeofenceInfo>();

                        events[eventIndex] = new IxvozoEventSliceEvent(type, periodBegin, periodEnd, timestamp, eventBeginFuelVolumeL,
                            endFuelVolumeL, eventVolumeL, location, geocodingOlapAddress, geofences);
                    }
                    else
                        events[eventIndex] = new IxvozoEventSliceEvent(type, periodBegin, periodEnd, timestamp, eventBeginFuelVolumeL,
                            endFuelVolumeL, eventVolumeL, null, null, new List<IxvozoEventGeofenceInfo>());
                }

                tanks[tankId] = new IxvozoEventSliceTank(eventCount, beginFuelVolumeL, refuelEventCount, refuelVolumeL, events);
            }

            return tanks;
        }

        /// <summary>
        /// Reads the adaptive layout for version 4. It matches ReadAdaptive field for field, except
        /// that a distance double follows each address text.
        /// </summary>
        private static Dictionary<ushort, IxvozoEventSliceTank> ReadAdaptiveV4(OlapReader reader,
            IxvozoEventSliceBoundsInfo boundsInfo, SliceTimestamp sliceTimestamp, int tankCount, bool hasEventVolumeL, bool hasGeofences)
        {
            Dictionary<ushort, IxvozoEventSliceTank> tanks = new Dictionary<ushort, IxvozoEventSliceTank>(tankCount);

            CoreValidationIntegerValueBounds periodBeginBounds =
                new CoreValidationIntegerValueBounds(boundsInfo.PeriodBeginMinMs, boundsInfo.PeriodBeginMaxMs);

            CoreValidationIntegerValueBounds periodEndBounds =
                new CoreValidationIntegerValueBounds(boundsInfo.PeriodEndMinMs, boundsInfo.PeriodEndMaxMs);

            CoreValidationRealValueBounds beginFuelVolumeLBounds = new CoreValidationRealValueBounds(boundsInfo.BeginFuelVolumeMinL,
                boundsInfo.BeginFuelVolumeMaxL);

            CoreValidationRealValueBounds endFuelVolumeLBounds = new CoreValidationRealValueBounds(boundsInfo.EndFuelVolumeMinL,
                boundsInfo.EndFuelVolumeMaxL);

            CoreValidationRealValueBounds latitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LatitudeMin, boundsInfo.LatitudeMax);
            CoreValidationRealValueBounds longitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LongitudeMin, boundsInfo.LongitudeMax);

            CoreValidationIntegerValueBounds geofenceCountBounds =
                new CoreValidationIntegerValueBounds(boundsInfo.GeofenceCountMin, boundsInfo.GeofenceCountMax);

            for (int tankIndex = 0; tankIndex < tankCount; tankIndex++)
            {
                ushort tankId = reader.ReadUInt16();

                int eventCount = reader.ReadCount();

                double beginFuelVolumeL = reader.ReadDouble();
                int refuelEventCount = reader.ReadCount();
                double refuelVolumeL = reader.ReadDouble();

                int tankEventCount = reader.ReadCount();

                IxvozoEventSliceEvent[] events = new IxvozoEventSliceEvent[tankEventCount];

                for (int eventIndex = 0; eventIndex < tankEventCount; eventIndex++)
                {
                    IxvozoFuelEventType type = (IxvozoFuelEventType)reader.ReadByte();

                    DateTime periodBegin = new DateTime(reader.ReadInt64(periodBeginBounds) * TimeSpan.TicksPerMillisecond);
                    DateTime periodEnd = new DateTime(reader.ReadInt64(periodEndBounds) * TimeSpan.TicksPerMillisecond);

                    SliceTimeOffset sliceTimeOffset = reader.ReadSliceTimeOffset();
                    DateTime timestamp = sliceTimestamp + sliceTimeOffset;

                    double eventBeginFuelVolumeL = reader.ReadDouble(beginFuelVolumeLBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);
                    double endFuelVolumeL = reader.ReadDouble(endFuelVolumeLBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);

                    double eventVolumeL;

                    if (hasEventVolumeL)
                        eventVolumeL = reader.ReadDouble();
                    else
                        eventVolumeL = Math.Abs(endFuelVolumeL - eventBeginFuelVolumeL);

                    bool hasLocation = reader.ReadBoolean();

                    if (hasLocation)
                    {
                        double latitude = reader.ReadDouble(latitudeBounds, CoreValdiationSliceDataBounds.LatitudePlacesCount);
                        double longitude = reader.ReadDouble(longitudeBounds, CoreValdiationSliceDataBounds.LongitudePlacesCount);
                        Location location = new Location(latitude, longitude);

                        bool hasAddress = reader.ReadBoolean();

                        GeocodingOlapAddress? geocodingOlapAddress = null;

                        if (hasAddress)
                        {
                            GeocodingOlapAddressType addressType = (GeocodingOlapAddressType)reader.ReadByte();
                            string addressText = reader.ReadString();
                            // This distance follows the address text, as in ReadEventV4. It is the
                            // only byte-level difference from ReadAdaptive.
                            double distanceM = reader.ReadDouble();

                            geocodingOlapAddress = new GeocodingOlapAddress(addressType, addressText, distanceM);
                        }

                        List<IxvozoEventGeofenceInfo> geofences;

                        if (hasGeofences)
                        {
                            int geofenceCount = reader.ReadInt32(geofenceCountBounds);

                            geofences = new List<IxvozoEventGeofenceInfo>(geofenceCount);

                            for (int geofenceIndex = 0; geofenceIndex < geofenceCount; geofenceIndex++)
                            {
                                int geofenceId = reader.ReadInt32();
                                string geofenceName = reader.ReadString();

                                geofences.Add(new IxvozoEventGeofenceInfo(geofenceId, geofenceName));
                            }
                        }
                        else
                            geofences = new List<IxvozoEventGeofenceInfo>();

                        events[eventIndex] = new IxvozoEventSliceEvent(type, periodBegin, periodEnd, timestamp, eventBeginFuelVolumeL,
                            endFuelVolumeL, eventVolumeL, location, geocodingOlapAddress, geofences);
                    }
                    else
                        events[eventIndex] = new IxvozoEventSliceEvent(type, periodBegin, periodEnd, timestamp, eventBeginFuelVolumeL,
                            endFuelVolumeL, eventVolumeL, null, null, new List<IxvozoEventGeofenceInfo>());
                }

                // A repeated tank id overwrites the earlier entry here too, as in ReadAdaptive.
                tanks[tankId] = new IxvozoEventSliceTank(eventCount, beginFuelVolumeL, refuelEventCount, refuelVolumeL, events);
            }

            return tanks;
        }

        /// <summary>
        /// Reads the ordinary layout. Each tank entry is a ushort id followed by the data that
        /// ReadTank reads. The data version is passed on only so that ReadTank can choose the event
        /// layout.
        /// </summary>
        private static Dictionary<ushort, IxvozoEventSliceTank> ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp, int tankCount,
            bool hasEventVolumeL, bool hasGeofences, byte dataVersion)
        {
            Dictionary<ushort, IxvozoEventSliceTank> tanks = new Dictionary<ushort, IxvozoEventSliceTank>(tankCount);

            for (int tankIndex = 0; tankIndex < tankCount; tankIndex++)
            {
                ushort tankId = reader.ReadUInt16();

                IxvozoEventSliceTank tank = ReadTank(reader, sliceTimestamp, hasEventVolumeL, hasGeofences, dataVersion);

                // The indexer is used instead of Add, so a repeated tank id keeps the last tank
                // read instead of throwing.
                tanks[tankId] = tank;
            }

            return tanks;
        }
    }
}
