/*
 * Decodes the older logical sensor slice layout. It reads a version byte that must be 1, then a
 * length-prefixed list of items. Each item has a sensor number, one value-type byte shared by all
 * its values, an optional initial point with a full DateTime, and a length-prefixed list of
 * points. Point times are stored as offsets from the slice timestamp.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization.Obsolete
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

    internal class LogicalSensorSliceReader
    {
        public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
            {
                return null;
            }

            if (reader.ReadByte() != 1)
            {
                throw new SerializationException();
            }

            // The list is pre-sized from the count read off the stream.
            var itemsCount = reader.ReadLength();
            var items = new List<LogicalSensorSliceItem>(itemsCount);

            for (int i = 0; i < itemsCount; i++)
            {
                var sensorNumber = reader.ReadUInt16();
                // Unlike the device format, the value type is read once per item and applies to
                // the initial point and to every point that follows.
                var valueType = (Scout.Infrastructure.Serialization.ClrType)reader.ReadByte();

                LogicalSensorSlicePoint? initialPoint = null;
                if (reader.ReadBoolean())
                {
                    var timestampUtc = reader.ReadDateTime();
                    var value = reader.ReadValueType(valueType);
                    initialPoint = new LogicalSensorSlicePoint(timestampUtc, value);
                }

                var pointsCount = reader.ReadLength();
                var points = new List<LogicalSensorSlicePoint>(pointsCount);

                for (int index = 0; index < pointsCount; index++)
                {
                    var timeOffset = reader.ReadSliceTimeOffset();
                    // Each point's absolute time is rebuilt by adding its stored offset to the
                    // slice timestamp. Decoding with a different slice timestamp than the writer
                    // used shifts every point by the same amount.
                    var timestampUtc = sliceTimestamp + timeOffset;
                    var value = reader.ReadValueType(valueType);

                    var point = new LogicalSensorSlicePoint(timestampUtc, value);
                    points.Add(point);
                }

                var item = new LogicalSensorSliceItem(sensorNumber, valueType, initialPoint, points);
                items.Add(item);
            }

            return new LogicalSensorSlice(items);
        }
    }
}
