/*
 * Reads the version-1 min/max volume slice layout. The layout is a version byte and an Int32 tank
 * count, then for each tank a UInt16 key and a flag-prefixed pair of points. Each point is a time
 * offset from the slice timestamp followed by a volume double. The read order must match
 * IxvozoMinMaxVolumeSliceWriter in the same namespace field for field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume.Serialization.Obsolete
{
    internal class IxvozoMinMaxVolumeSliceReader
    {
        public IxvozoMinMaxVolumeSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            // A null reader gives a null slice, not an empty one.
            if (reader == null) return null;

            var version = reader.ReadByte();
            // Only version 1 is accepted. Any other byte throws SerializationException before
            // anything else is read.
            if (version != 1) throw new SerializationException();

            var count = reader.ReadInt32();

            var tanks = new Dictionary<UInt16, IxvozoMinMaxVolumeSliceTank>(count);
            for (var index = 0; index < count; index++)
            {
                var key = reader.ReadUInt16();
                var tank = ReadTank(reader, sliceTimestamp);
                // The indexer is used, so a repeated key replaces the earlier tank instead of
                // throwing.
                tanks[key] = tank;
            }
            return new IxvozoMinMaxVolumeSlice(tanks);
        }

        private static IxvozoMinMaxVolumeSliceTank ReadTank(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            IxvozoMinMaxVolumeSlicePoint? minPoint = null;
            IxvozoMinMaxVolumeSlicePoint? maxPoint = null;
            var hasPoints = reader.ReadBoolean();
            // When the flag is false, no further bytes belong to this tank and both points stay
            // null.
            if (hasPoints)
            {
                var minTimeOffset = reader.ReadSliceTimeOffset();
                // Offsets are relative, so the absolute time is rebuilt by adding the offset to
                // the slice timestamp that was passed in.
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
    }
}
