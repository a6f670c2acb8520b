/*
 * Decodes a navigation slice from an OlapReader, and the order of every read must match the
 * stream's layout. ReadNavigationSlice checks a version byte, reads an optional tail point as a
 * full timestamp plus a navigation record, then reads the point count. With five or more points it
 * reads a NavigationSliceBoundsInfo and decodes points adaptively: deltas from the previous point
 * for timestamp, location and altitude, and range-bounded values elsewhere. With fewer points each
 * one is stored as an offset from the slice timestamp plus a full navigation record read by
 * ReadNavigation.
 */
using System;
using System.Runtime.Serialization;

using Scout.Infrastructure.Geo;

using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation.Serialization.Standard
{
    using Navigation = global::Scout.Infrastructure.Geo.Navigation;

    /// <summary>
    /// Reader for navigation slice objects.
    /// </summary>
    internal class NavigationSliceReader
    {
        /// <summary>
        /// Current version of writer/reader coding.
        /// </summary>
        private static readonly Byte Version = 1;
        /// <summary>
        /// Minimum required points for adaptive writing.
        /// </summary>
        private const Int32 AdaptiveWriteMinPointsRequiered = 5;

        /// <summary>
        /// Reads navigation slice object.
        /// </summary>
        /// <param name="reader">OLAP reader.</param>
        /// <param name="sliceTimestamp">Slice timestamp.</param>
        /// <returns>Navigation slice.</returns>
        public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            // A null reader yields null rather than an exception, so callers must handle a null
            // slice.
            if (reader != null)
            {
                return ReadNavigationSlice(reader, sliceTimestamp);
            }
            return null;
        }

        /// <summary>
        /// Reads navigation slice object.
        /// </summary>
        /// <param name="reader">OLAP reader.</param>
        /// <param name="sliceTimestamp">Slice timestamp.</param>
        /// <returns>Navigation slice.</returns>
        private static NavigationSlice ReadNavigationSlice(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            NavigationSlicePoint? tailPoint = null;
            NavigationSlicePoint[] points;

            // The first byte must equal Version (1); any other value stops decoding with a
            // SerializationException before anything else is read.
            if (reader.ReadByte() != Version)
            {
                throw new SerializationException();
            }

            // The tail point is optional and sits outside the points array; it always uses the
            // full DateTime and ReadNavigation encoding, whatever the point count.
            Boolean tailPointIsPresent = reader.ReadBoolean();
            if (tailPointIsPresent)
            {
                DateTime pointDateTime = reader.ReadDateTime();
                Navigation tailPointInfo = ReadNavigation(reader);
                tailPoint = new NavigationSlicePoint(pointDateTime, tailPointInfo);
            }

            // Receive count of point objects.
            Int32 pointsCount = reader.ReadCount();

            // Check if it is a case for adaptive way to write slice.
            if (pointsCount >= AdaptiveWriteMinPointsRequiered)
            {
                // Read bounds info.
                NavigationSliceBoundsInfo boundsInfo = ReadBoundsInfo(reader);

                // Read points using the specific adaptive way.
                points = ReadAdaptive(reader, boundsInfo, pointsCount);
            }
            else
            {
                // Read points using the ordinary way.
                points = ReadOrdinary(reader, sliceTimestamp, pointsCount);
            }

            // The tail point may be null here, and the points array is empty when the count is
            // zero.
            return new NavigationSlice(tailPoint, points);
        }

        /// <summary>
        /// Reads navigation object.
        /// </summary>
        /// <param name="reader">OLAP reader.</param>
        /// <returns>Navigation object.</returns>
        private static Navigation ReadNavigation(OlapReader reader)
        {
            // Stream order is fixed: system type byte, then a presence flag and value for each of
            // location, satellites, heading, altitude and speed, then hardware validation. Heading
            // comes before altitude in the stream even though the constructor takes them in the
            // other order.
            NavigationSystemType navigationSystemType = (NavigationSystemType)reader.ReadByte();
            Location? location = null;
            if (reader.ReadBoolean())
            {
                location = reader.ReadLocation();
            }
            Byte? satellitesCount = null;
            if (reader.ReadBoolean())
            {
                // Satellites and heading are stored as Int32 and narrowed with casts, which are
                // unchecked by default in C#.
                satellitesCount = (Byte)reader.ReadInt32();
            }
            Int16? heading = null;
            if (reader.ReadBoolean())
            {
                heading = (Int16)reader.ReadInt32();
            }
            Double? altitude = null;
            if (reader.ReadBoolean())
            {
                altitude = reader.ReadDouble();
            }
            Double? speed = null;
            if (reader.ReadBoolean())
            {
                speed = reader.ReadDouble();
            }
            // Hardware validation has no presence flag of its own; the nullable boolean read
            // carries the null case itself.
            Boolean? hardwareValidation = reader.ReadNullableBoolean();
            return new Navigation(navigationSystemType, satellitesCount, location, altitude, heading, speed, hardwareValidation);
        }

        /// <summary>
        /// Read bounds info.
        /// </summary>
        /// <param name="reader">OLAP reader.</param>
        /// <returns>Bounds info.</returns>
        private static NavigationSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            // Fields are read in declaration order of NavigationSliceBoundsInfo, and each pair
            // gives the range that the matching per-point reads in ReadAdaptive use.
            NavigationSliceBoundsInfo info = new NavigationSliceBoundsInfo();
            info.TimestampMinChangeMs = reader.ReadInt64();
            info.TimestampMaxChangeMs = reader.ReadInt64();
            info.LatitudeMinChange = reader.ReadDouble();
            info.LatitudeMaxChange = reader.ReadDouble();
            info.LongitudeMinChange = reader.ReadDouble();
            info.LongitudeMaxChange = reader.ReadDouble();
            info.AltitudeMinChange = reader.ReadDouble();
            info.AltitudeMaxChange = reader.ReadDouble();
            // Satellite bounds are stored as Int64 and narrowed to Int32.
            info.SatellitesCountMin = (Int32)reader.ReadInt64();
            info.SatellitesCountMax = (Int32)reader.ReadInt64();
            info.SpeedMinKmh = reader.ReadDouble();
            info.SpeedMaxKmh = reader.ReadDouble();
            info.NavigationSystemTypeIsConstant = reader.ReadBoolean();
            // The system type byte is present only when it is constant across all points;
            // otherwise the property keeps its default and each point carries its own byte.
            if (info.NavigationSystemTypeIsConstant)
            {
                info.NavigationSystemType = (NavigationSystemType)reader.ReadByte();
            }
            info.HardwareValidationIsConstant = reader.ReadBoolean();
            if (info.HardwareValidationIsConstant)
            {
                // As with the system type, a constant hardware validation value is stored once
                // here and not per point.
                info.HardwareValidation = reader.ReadNullableBoolean();
            }
            return info;
        }

        /// <summary>
        /// Reads the specific adaptive way to read navigation points.
        /// </summary>
        /// <param name="reader">OLAP reader.</param>
        /// <param name="boundsInfo">Bounds info.</param>
        /// <param name="pointsCount">Points count.</param>
        /// <returns>Array of navigation points.</returns>
        private static NavigationSlicePoint[] ReadAdaptive(OlapReader reader, NavigationSliceBoundsInfo boundsInfo, Int32 pointsCount)
        {
            // Each of timestamp, location and altitude keeps a first-point flag and a last value,
            // because the first occurrence is absolute and later ones are deltas added to the
            // previous decoded value.
            NavigationSlicePoint[] points = new NavigationSlicePoint[pointsCount];

            // Timestamp.
            Boolean isFirstTimestampPoint = true;
            Int64 lastTimestampMs = 0;
            CoreValidationIntegerValueBounds timestampBounds = new CoreValidationIntegerValueBounds(boundsInfo.TimestampMinChangeMs, boundsInfo.TimestampMaxChangeMs);

            // Location.
            Boolean isFirstLocationPoint = true;
            Double lastLatitude = 0;
            Double lastLongitude = 0;
            CoreValidationRealValueBounds latitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LatitudeMinChange, boundsInfo.LatitudeMaxChange);
            CoreValidationRealValueBounds longitudeBounds = new CoreValidationRealValueBounds(boundsInfo.LongitudeMinChange, boundsInfo.LongitudeMaxChange);

            // Altitude.
            Boolean isFirstAltitudePoint = true;
            Double lastAltitude = 0;
            CoreValidationRealValueBounds altitudeBounds = new CoreValidationRealValueBounds(boundsInfo.AltitudeMinChange, boundsInfo.AltitudeMaxChange);

            // Satellites count.
            CoreValidationIntegerValueBounds satellitesBounds = new CoreValidationIntegerValueBounds(boundsInfo.SatellitesCountMin, boundsInfo.SatellitesCountMax);

            // Speed.
            CoreValidationRealValueBounds speedBounds = new CoreValidationRealValueBounds(boundsInfo.SpeedMinKmh, boundsInfo.SpeedMaxKmh);

            // Per-point order: timestamp, system type (unless constant), hardware validation
            // (unless constant), then flagged location, altitude, satellites, speed and heading.
            for (Int32 i = 0; i < points.Length; ++i)
            {
                DateTime pointTimestamp;
                NavigationSystemType systemType;
                Boolean? hardwareValidation = null;

                // Timestamp.
                if (isFirstTimestampPoint)
                {
                    pointTimestamp = reader.ReadDateTime();
                    isFirstTimestampPoint = false;
                }
                else
                {
                    // Later timestamps are a millisecond delta within the timestamp bounds added
                    // to the previous time, then scaled by 10000 ticks per millisecond. Example:
                    // previous 1000 ms plus a delta of 250 gives 1250 ms, or 12,500,000 ticks.
                    pointTimestamp = new DateTime((reader.ReadInt64(timestampBounds) + lastTimestampMs) * 10000L);
                }
                // Integer division drops any sub-millisecond ticks, so the chain of deltas runs on
                // whole milliseconds from the first point on.
                lastTimestampMs = pointTimestamp.Ticks / TimeSpan.TicksPerMillisecond;

                // Navigation system type.
                if (!boundsInfo.NavigationSystemTypeIsConstant)
                {
                    systemType = (NavigationSystemType)reader.ReadByte();
                }
                else
                {
                    systemType = boundsInfo.NavigationSystemType;
                }

                // Hardware validation.
                if (!boundsInfo.HardwareValidationIsConstant)
                {
                    hardwareValidation = reader.ReadNullableBoolean();
                }
                else
                {
                    hardwareValidation = boundsInfo.HardwareValidation;
                }

                // Location.
                Location? location = null;
                // A point without location leaves lastLatitude and lastLongitude unchanged, so the
                // next present location is a delta from the most recent point that had one.
                if (reader.ReadBoolean())
                {
                    Double latitude;
                    Double longitude;
                    if (isFirstLocationPoint)
                    {
                        latitude = reader.ReadDouble();
                        longitude = reader.ReadDouble();
                        isFirstLocationPoint = false;
                    }
                    else
                    {
                        // Deltas are added to the previous coordinate and rounded to five decimals
                        // so floating error does not build up along the chain. Example: previous
                        // latitude 55.12345 plus a delta of 0.0001 gives 55.12355.
                        latitude = Math.Round(reader.ReadDouble(latitudeBounds, CoreValdiationSliceDataBounds.LongitudeChangePlacesCount) + lastLatitude, 5);
                        longitude = Math.Round(reader.ReadDouble(longitudeBounds, CoreValdiationSliceDataBounds.LongitudeChangePlacesCount) + lastLongitude, 5);
                    }
                    location = new Location(latitude, longitude);
                    lastLatitude = latitude;
                    lastLongitude = longitude;
                }

                // Altitude.
                Double? altitude = null;
                if (reader.ReadBoolean())
                {
                    if (isFirstAltitudePoint)
                    {
                        altitude = reader.ReadDouble();
                        isFirstAltitudePoint = false;
                    }
                    else
                    {
                        // Altitude deltas are added to the last present altitude with no extra
                        // rounding, and a point without altitude does not break the chain.
                        altitude = reader.ReadDouble(altitudeBounds, CoreValdiationSliceDataBounds.AltitudePlacesCount) + lastAltitude;
                    }
                    lastAltitude = altitude.Value;
                }

                // Satellites count.
                Byte? satellitesCount = null;
                if (reader.ReadBoolean())
                {
                    // Satellites count and speed are absolute values read within their bounds, not
                    // deltas, so they do not depend on earlier points.
                    satellitesCount = reader.ReadByte(satellitesBounds);
                }

                // Speed.
                Double? speed = null;
                if (reader.ReadBoolean())
                {
                    speed = reader.ReadDouble(speedBounds, CoreValdiationSliceDataBounds.SpeedPlacesCount);
                }

                // Heading.
                Int16? heading = null;
                if (reader.ReadBoolean())
                {
                    // Heading is read as a plain Int16 with no bounds or delta, unlike the other
                    // measured values.
                    heading = reader.ReadInt16();
                }

                Navigation navigation = new Navigation(systemType, satellitesCount, location, altitude, heading, speed, hardwareValidation);
                points[i] = new NavigationSlicePoint(pointTimestamp, navigation);
            }

            return points;
        }

        /// <summary>
        /// Reads navigation points in ordinary way.
        /// </summary>
        /// <param name="reader">OLAP reader.</param>
        /// <param name="sliceTimestamp">Slice timestamp.</param>
        /// <param name="pointCount">Point count.</param>
        /// <returns>Array of navigation points.</returns>
        private static NavigationSlicePoint[] ReadOrdinary(OlapReader reader, SliceTimestamp sliceTimestamp, Int32 pointCount)
        {
            // The ordinary layout has no bounds block: each point carries a slice-relative time
            // offset and a complete navigation record.
            NavigationSlicePoint[] points = new NavigationSlicePoint[pointCount];
            for (Int32 i = 0; i < pointCount; ++i)
            {
                SliceTimeOffset pointOffset = reader.ReadSliceTimeOffset();
                // The point time is the slice timestamp shifted by the stored offset, so the same
                // bytes give different times under a different slice timestamp.
                DateTime pointTimestamp = sliceTimestamp + pointOffset;
                Navigation pointInfo = ReadNavigation(reader);
                points[i] = new NavigationSlicePoint(pointTimestamp, pointInfo);
            }
            return points;
        }
    }
}
