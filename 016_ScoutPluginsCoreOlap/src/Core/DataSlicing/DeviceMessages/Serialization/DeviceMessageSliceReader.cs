/*
 * Decodes a device-message slice from an OlapReader in the layout DeviceMessageSliceWriter
 * produces: a version byte, an optional initial point, then a length-prefixed list of points whose
 * timestamps are stored as offsets from the slice timestamp.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.DeviceMessages.Serialization
{
    internal class DeviceMessageSliceReader
    {
        public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null) return null;

            // Only version 1 is understood; any other leading byte raises SerializationException.
            if (reader.ReadByte() != 1)
            {
                throw new SerializationException();
            }

            DeviceMessagesSlicePoint? initialValue = null;
            // A true flag means an absolute timestamp and a count follow.
            if (reader.ReadBoolean())
            {
                var initialTimestamp = reader.ReadDateTime();
                var initialCount = reader.ReadInt64();
                initialValue = new DeviceMessagesSlicePoint(initialTimestamp, initialCount);
            }

            var count = reader.ReadLength();
            var values = new List<DeviceMessagesSlicePoint>(count);
            for (var i = 0; i < count; i++)
            {
                // Offsets are added back to sliceTimestamp, so the same slice timestamp used when
                // writing must be passed here.
                var timestamp = sliceTimestamp + reader.ReadSliceTimeOffset();
                var value = reader.ReadInt64();
                var point = new DeviceMessagesSlicePoint(timestamp, value);
                values.Add(point);
            }

            return new DeviceMessageSlice(initialValue, values);
        }
    }
}
