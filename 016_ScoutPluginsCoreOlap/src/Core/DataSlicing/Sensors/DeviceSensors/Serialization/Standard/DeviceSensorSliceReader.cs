/*
 * Decodes version 1 of the device sensor slice format: a version byte, an item count, and then one
 * record per item. When there are more than five items, the four timestamp bounds are read first
 * and item timestamps arrive as bounded millisecond counts. Otherwise each timestamp is a full
 * DateTime. In both layouts each item carries a sensor number, a data type and up to two flagged
 * points, and each point has its own ClrType byte.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors.Serialization.Standard
{
    using System;
    using System.Runtime.Serialization;
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Olap.Core.DataValidation;
    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard;

    internal class DeviceSensorSliceReader
    {
        /// <summary>
        /// The decision compares with strictly greater than: with 5 items the ordinary layout is
        /// read, and with 6 the adaptive one.
        /// </summary>
        private const int AdaptiveWriteMinPointsRequiered = 5;
        private static readonly byte Version = 1;

        public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
            {
                return null;
            }

            // Any version byte other than 1 stops decoding with a SerializationException, before
            // anything else is consumed.
            if (reader.ReadByte() != Version)
            {
                throw new SerializationException();
            }

            var itemsCount = reader.ReadCount();
            DeviceSensorSliceItem[] items;

            if (itemsCount > AdaptiveWriteMinPointsRequiered)
            {
                // The bounds header comes straight after the count and before the first item, so
                // it must be read first.
                var boundsInfo = ReadBoundsInfo(reader);
                items = ReadAdaptive(reader, boundsInfo, itemsCount);
            }
            else
            {
                items = ReadOrdinary(reader, itemsCount);
            }

            return new DeviceSensorSlice(items);
        }

        /// <summary>
        /// The order is fixed: initial min, initial max, final min, final max, each as an Int64 in
        /// milliseconds.
        /// </summary>
        private static DeviceSensorSliceBoundsInfo ReadBoundsInfo(OlapReader reader)
        {
            return new DeviceSensorSliceBoundsInfo
            {
                InitialTimestampMinMs = reader.ReadInt64(),
                InitialTimestampMaxMs = reader.ReadInt64(),
                FinalTimestampMinMs = reader.ReadInt64(),
                FinalTimestampMaxMs = reader.ReadInt64()
            };
        }

        private static DeviceSensorSliceItem[] ReadAdaptive(OlapReader reader, DeviceSensorSliceBoundsInfo boundsInfo, int itemsCount)
        {
            var items = new DeviceSensorSliceItem[itemsCount];

            // Initial and final timestamps each get their own range, so each flagged point is read
            // against the bounds for its role.
            var initialTimestampValidationBounds = new CoreValidationIntegerValueBounds(boundsInfo.InitialTimestampMinMs, boundsInfo.InitialTimestampMaxMs);
            var finalTimestampValidationBounds = new CoreValidationIntegerValueBounds(boundsInfo.FinalTimestampMinMs, boundsInfo.FinalTimestampMaxMs);

            for (int index = 0; index < items.Length; index++)
            {
                // The sensor number comes before the data type. Both are UInt16 values, and the
                // data type is cast to DeviceSensorDataType.
                var number = reader.ReadUInt16();
                var dataType = (Scout.Plugins.Core.Devices.DeviceSensorDataType)reader.ReadUInt16();
                var sensorIdentity = new Scout.Plugins.Core.Devices.DeviceSensorIdentity(dataType, number);

                DeviceSensorSlicePoint? initialPoint = null;
                // A false flag means no timestamp, type or value follows for this point, and the
                // next bytes belong to the final-point flag.
                if (reader.ReadBoolean())
                {
                    // The millisecond count is read against the initial-point bounds from the
                    // header.
                    var timestampUtc = reader.ReadInt64(initialTimestampValidationBounds);
                    var valueType = (ClrType)reader.ReadByte();
                    var value = reader.ReadValueType(valueType);
                    // Milliseconds become DateTime ticks by multiplying by TicksPerMillisecond, so
                    // 1,000 ms becomes 10,000,000 ticks. The DateTime is built from ticks alone
                    // and carries no Kind.
                    initialPoint = new DeviceSensorSlicePoint(new DateTime(timestampUtc * TimeSpan.TicksPerMillisecond), valueType, value);
                }

                DeviceSensorSlicePoint? finalPoint = null;
                if (reader.ReadBoolean())
                {
                    var timestampUtc = reader.ReadInt64(finalTimestampValidationBounds);
                    var valueType = (ClrType)reader.ReadByte();
                    var value = reader.ReadValueType(valueType);
                    finalPoint = new DeviceSensorSlicePoint(new DateTime(timestampUtc * TimeSpan.TicksPerMillisecond), valueType, value);
                }

                var item = new DeviceSensorSliceItem(sensorIdentity, initialPoint, finalPoint);
                items[index] = item;
            }

            return items;
        }

        /// <summary>
        /// Same record layout as the adaptive path, except that timestamps are full DateTime values
        /// and no bounds are involved.
        /// </summary>
        private static DeviceSensorSliceItem[] ReadOrdinary(OlapReader reader, int itemsCount)
        {
            var items = new DeviceSensorSliceItem[itemsCount];

            for (int index = 0; index < itemsCount; index++)
            {
                var number = reader.ReadUInt16();
                var dataType = (Scout.Plugins.Core.Devices.DeviceSensorDataType)reader.ReadUInt16();
                var sensorIdentity = new Scout.Plugins.Core.Devices.DeviceSensorIdentity(dataType, number);

                DeviceSensorSlicePoint? initialPoint = null;
                if (reader.ReadBoolean())
                {
                    // ReadDateTime returns the stored DateTime unchanged, so no millisecond
                    // rounding happens on this path.
                    var timestampUtc = reader.ReadDateTime();
                    var valueType = (ClrType)reader.ReadByte();
                    var value = reader.ReadValueType(valueType);
                    initialPoint = new DeviceSensorSlicePoint(timestampUtc, valueType, value);
                }

                DeviceSensorSlicePoint? finalPoint = null;
                if (reader.ReadBoolean())
                {
                    var timestampUtc = reader.ReadDateTime();
                    var valueType = (ClrType)reader.ReadByte();
                    var value = reader.ReadValueType(valueType);
                    finalPoint = new DeviceSensorSlicePoint(timestampUtc, valueType, value);
                }

                var item = new DeviceSensorSliceItem(sensorIdentity, initialPoint, finalPoint);
                items[index] = item;
            }

            return items;
        }
    }
}
