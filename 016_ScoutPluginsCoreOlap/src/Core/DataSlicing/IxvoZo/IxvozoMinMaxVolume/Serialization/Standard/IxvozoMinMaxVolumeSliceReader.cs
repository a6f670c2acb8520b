/*
 * Reads the standard min/max volume slice layout. The stream starts with a version byte and a
 * count. With at least AdaptiveWriteMinPointsRequiered tanks, two volume-bound doubles follow, and
 * every tank volume is decoded against those bounds with
 * CoreValdiationSliceDataBounds.FuelPlacesCount. Below that threshold each tank uses the plain
 * flag-and-points layout, with ordinary doubles. The writer in the matching Standard namespace
 * makes the same choice from the same count, so the constants and read order here must stay in
 * step with it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume.Serialization.Standard
{
    internal class IxvozoMinMaxVolumeSliceReader
    {
        /// <summary>
        /// Only this version is accepted; the writer writes the same value.
        /// </summary>
        private static readonly Byte Version = 1;
        /// <summary>
        /// Must equal the writer's threshold, or reader and writer pick different layouts for the
        /// same count.
        /// </summary>
        private const Int32 AdaptiveWriteMinPointsRequiered = 5;

        public IxvozoMinMaxVolumeSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null) return null;

            var version = reader.ReadByte();
            // A different version byte stops reading with SerializationException.
            if (version != Version) throw new SerializationException("Version mismatch");

            var count = reader.ReadCount();
            // Example: 4 tanks take the ordinary path, while 5 tanks take the adaptive path with
            // bounds.
            var adaptive = count >= AdaptiveWriteMinPointsRequiered;

            Dictionary<UInt16, IxvozoMinMaxVolumeSliceTank> tanks;
            if (adaptive)
            {
                // The bounds come directly after the count, before any tank data, because the
                // writer emits them there.
                var boundsInfo = ReadBoundsInfo(reader);
                tanks = ReadAdaptive(reader, boundsInfo, sliceTimestamp, count);
            }
            else
            {
                tanks = ReadOrdinary(reader, sliceTimestamp, count);
            }
            return new IxvozoMinMaxVolumeSlice(tanks);
        }

        /// <summary>
        /// Used only by the ordinary path. It reads a flag, then min and max points as
        /// slice-relative offsets and plain doubles.
        /// </summary>
        private static IxvozoMinMaxVolumeSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            IxvozoMinMaxVolumeSlicePoint? minPoint = null;
            IxvozoMinMaxVolumeSlicePoint? maxPoint = null;
            var hasPoints = reader.ReadBoolean();
            if (hasPoints)
            {
                var minTimeOffset = reader.ReadSliceTimeOffset();
                var minTimestamp = sliceTimestamp + minTimeOffset;
                var minVolume = reader.ReadDouble();
                minPoint = new IxvozoMinMaxVolumeSlicePoint(minTimestamp, minVolume);

                var maxTimeOffset = reader.ReadSliceTimeOffset();
                var maxTimestamp = sliceTimestamp + maxTimeOffset;
                var maxVolume = reader.ReadDouble();
                maxPoint = new IxvozoMinMaxVolumeSlicePoint(maxTimestamp, maxVolume);
            }
            return new IxvozoMinMaxVolumeSliceTank(minPoint, maxPoint);
        }

        /// <summary>
        /// Min is read before max, matching the writer's order.
        /// </summary>
        private static IxvozoMinMaxVolumeSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            var info = new IxvozoMinMaxVolumeSliceBoundsInfo
            {
                MinVolume = reader.ReadDouble(),
                MaxVolume = reader.ReadDouble(),
            };
            return info;
        }

        private static Dictionary<UInt16, IxvozoMinMaxVolumeSliceTank> ReadAdaptive(
            OlapReader reader,
            IxvozoMinMaxVolumeSliceBoundsInfo boundsInfo,
            SliceTimestamp sliceTimestamp,
            Int32 count)
        {
            // One bounds object serves every tank in the slice, so all volumes are decoded with
            // the same range.
            var volumeBounds = new CoreValidationRealValueBounds(boundsInfo.MinVolume, boundsInfo.MaxVolume);
            var tanks = new Dictionary<UInt16, IxvozoMinMaxVolumeSliceTank>(count);
            for (var index = 0; index < count; index++)
            {
                IxvozoMinMaxVolumeSlicePoint? minPoint = null;
                IxvozoMinMaxVolumeSlicePoint? maxPoint = null;
                // In this layout the key is read before the flag, then the points, just as
                // WriteAdaptive writes them.
                var tankKey = reader.ReadUInt16();
                var hasPoints = reader.ReadBoolean();
                if (hasPoints)
                {
                    var minTimeOffset = reader.ReadSliceTimeOffset();
                    var minTimestamp = sliceTimestamp + minTimeOffset;
                    // The volume is read through the bounds-aware overload, with the same bounds
                    // and FuelPlacesCount the writer used. Changing either argument on only one
                    // side breaks decoding.
                    var minVolume = reader.ReadDouble(
                        volumeBounds,
                        CoreValdiationSliceDataBounds.FuelPlacesCount);
                    minPoint = new IxvozoMinMaxVolumeSlicePoint(minTimestamp, minVolume);

                    var maxTimeOffset = reader.ReadSliceTimeOffset();
                    var maxTimestamp = sliceTimestamp + maxTimeOffset;
                    var maxVolume = reader.ReadDouble(
                        volumeBounds,
                        CoreValdiationSliceDataBounds.FuelPlacesCount);
                    maxPoint = new IxvozoMinMaxVolumeSlicePoint(maxTimestamp, maxVolume);
                }
                // A repeated key overwrites the earlier tank.
                tanks[tankKey] = new IxvozoMinMaxVolumeSliceTank(minPoint, maxPoint);
            }
            return tanks;
        }

        private static Dictionary<UInt16, IxvozoMinMaxVolumeSliceTank> ReadOrdinary(
            OlapReader reader,
            SliceTimestamp sliceTimestamp,
            Int32 count)
        {
            // Reads count entries in the same shape as the Obsolete format, except that the count
            // was read by ReadCount.
            var tanks = new Dictionary<UInt16, IxvozoMinMaxVolumeSliceTank>(count);
            for (var index = 0; index < count; index++)
            {
                var key = reader.ReadUInt16();
                var tank = ReadTank(reader, sliceTimestamp);
                tanks[key] = tank;
            }
            return tanks;
        }
    }
}
