/*
 * Writes the standard min/max volume slice layout. It writes a version byte and the tank count,
 * then chooses a layout by count. From AdaptiveWriteMinPointsRequiered tanks up, it computes
 * volume bounds over all tanks, writes them, and writes each volume through the bounds-aware
 * overload with CoreValdiationSliceDataBounds.FuelPlacesCount. Below that threshold each tank goes
 * through WriteTank with plain doubles. The standard reader repeats this choice from the count it
 * reads back, so both classes must share the threshold, the version and the field order.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume.Serialization.Standard
{
    internal class IxvozoMinMaxVolumeSliceWriter
    {
        private static readonly Byte Version = 1;
        private const Int32 AdaptiveWriteMinPointsRequiered = 5;

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoMinMaxVolumeSlice slice)
        {
            // A null writer or slice writes nothing, not even the version byte, so the output has
            // no header for the reader.
            if (writer == null || slice == null) return;

            writer.WriteByte(Version);

            var count = slice.Tanks.Count;
            writer.WriteCount(count);

            // Example: 5 tanks is enough for the adaptive path, while 4 tanks uses the ordinary
            // path.
            var adaptive = count >= AdaptiveWriteMinPointsRequiered;
            if (adaptive)
            {
                // Bounds are computed over every tank before any tank is written, because the
                // reader needs them first.
                var boundsInfo = CreateBoundsInfo(slice.Tanks);
                WriteBoundsInfo(writer, boundsInfo);
                WriteAdaptive(writer, boundsInfo, sliceTimestamp, slice.Tanks);
            }
            else
            {
                WriteOrdinary(writer, sliceTimestamp, slice.Tanks);
            }
        }

        private static void WriteTank(OlapWriter writer, SliceTimestamp sliceTimestamp, IxvozoMinMaxVolumeSliceTank tank)
        {
            // Both points must be present; otherwise only the false flag is written and any single
            // point is dropped.
            var hasPoints = tank.MaxPoint != null && tank.MinPoint != null;
            writer.WriteBoolean(hasPoints);
            if (!hasPoints) return;

            writer.WriteSliceTimeOffset(tank.MinPoint.Value.Timestamp - sliceTimestamp);
            writer.WriteDouble(tank.MinPoint.Value.FuelVolumeL);

            writer.WriteSliceTimeOffset(tank.MaxPoint.Value.Timestamp - sliceTimestamp);
            writer.WriteDouble(tank.MaxPoint.Value.FuelVolumeL);
        }

        /// <summary>
        /// Returns the smallest MinPoint volume and the largest MaxPoint volume across all tanks.
        /// Tanks with only one point still count, even though their points are not written.
        /// Example: min points 12.5 and 3.0 with max points 80 and 95 give bounds 3.0 to 95.
        /// </summary>
        private static IxvozoMinMaxVolumeSliceBoundsInfo CreateBoundsInfo(IReadOnlyDictionary<UInt16, IxvozoMinMaxVolumeSliceTank> tanks)
        {
            Double? volumeMinL = null;
            Double? volumeMaxL = null;
            foreach (var tank in tanks.Values)
            {
                // A tank without a MinPoint is skipped for the lower bound. The first MinPoint
                // seen seeds the value.
                if (tank.MinPoint != null && (volumeMinL == null || volumeMinL > tank.MinPoint.Value.FuelVolumeL))
                {
                    volumeMinL = tank.MinPoint.Value.FuelVolumeL;
                }
                if (tank.MaxPoint != null && (volumeMaxL == null || volumeMaxL < tank.MaxPoint.Value.FuelVolumeL))
                {
                    volumeMaxL = tank.MaxPoint.Value.FuelVolumeL;
                }
            }
            // If no tank had a MinPoint the lower bound is 0.0, and if none had a MaxPoint the
            // upper bound is Int32.MaxValue as a double.
            var info = new IxvozoMinMaxVolumeSliceBoundsInfo
            {
                MinVolume = volumeMinL ?? 0.0,
                MaxVolume = volumeMaxL ?? 2147483647  // max value for int32
            };
            return info;
        }

        private static void WriteBoundsInfo(
            OlapWriter writer,
            IxvozoMinMaxVolumeSliceBoundsInfo boundsInfo)
        {
            // Min then max, the order ReadBoundsInfo reads them.
            writer.WriteDouble(boundsInfo.MinVolume);
            writer.WriteDouble(boundsInfo.MaxVolume);
        }

        private static void WriteAdaptive(
            OlapWriter writer,
            IxvozoMinMaxVolumeSliceBoundsInfo boundsInfo,
            SliceTimestamp sliceTimestamp,
            IReadOnlyDictionary<UInt16, IxvozoMinMaxVolumeSliceTank> tanks)
        {
            var volumeBounds = new CoreValidationRealValueBounds(boundsInfo.MinVolume, boundsInfo.MaxVolume);
            foreach (var tankPair in tanks)
            {
                var tankKey = tankPair.Key;
                var tank = tankPair.Value;

                // The key comes first and is written even when the tank has no points.
                writer.WriteUInt16(tankKey);

                var hasPoints = tank.MaxPoint != null && tank.MinPoint != null;
                writer.WriteBoolean(hasPoints);
                // A tank without both points takes only the key and a false flag.
                if (!hasPoints) continue;

                writer.WriteSliceTimeOffset(tank.MinPoint.Value.Timestamp - sliceTimestamp);
                // The volume is encoded against the shared bounds with FuelPlacesCount. The reader
                // must use the identical bounds and places.
                writer.WriteDouble(tank.MinPoint.Value.FuelVolumeL, volumeBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);

                writer.WriteSliceTimeOffset(tank.MaxPoint.Value.Timestamp - sliceTimestamp);
                writer.WriteDouble(tank.MaxPoint.Value.FuelVolumeL, volumeBounds, CoreValdiationSliceDataBounds.FuelPlacesCount);
            }
        }

        private static void WriteOrdinary(
            OlapWriter writer,
            SliceTimestamp sliceTimestamp,
            IReadOnlyDictionary<UInt16, IxvozoMinMaxVolumeSliceTank> tanks)
        {
            // Every tank is written as its key followed by WriteTank's flag and points.
            foreach (var pair in tanks)
            {
                writer.WriteUInt16(pair.Key);
                WriteTank(writer, sliceTimestamp, pair.Value);
            }
        }
    }
}
