/*
 * Reads a device sensor slice in the byte layout that the DeviceSensorSliceWriter in the same
 * namespace produces. The layout is a version byte that must be 1, an item count, and then for
 * each item the sensor port, the data type, and two optional points. Each point is preceded by a
 * presence flag. Fields must be read in exactly this order, since nothing in the stream marks
 * where one ends.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors.Serialization.Obsolete
{
    #region class DeviceSensorSliceReader

    public class DeviceSensorSliceReader
    {
        #region Public members

        public ISliceData Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
                return null;

            // Any version other than 1 throws SerializationException before anything else is read.
            var version = reader.ReadByte();
            if (version != 0x01)
                throw new SerializationException();

            var length = reader.ReadLength();
            var items  = new List<DeviceSensorSliceItem>(length);

            for (int i = 0; i < length; i++)
            {
                // The port comes first in the stream, although DeviceSensorIdentity takes the data
                // type first.
                var sensorPort     = reader.ReadUInt16();
                var dataSourceType = (DeviceSensorDataType)reader.ReadUInt16();
                var sensorIdentity = new DeviceSensorIdentity(dataSourceType, sensorPort);

                DeviceSensorSlicePoint? initialPoint = null;
                // A false flag means the writer stored no point, so nothing more is read for it
                // and the item keeps null.
                if (reader.ReadBoolean())
                {
                    var timestampUtc = reader.ReadDateTime();
                    var valueType    = (ClrType)reader.ReadByte();
                    var valueData    = reader.ReadValueType(valueType);

                    initialPoint = new DeviceSensorSlicePoint(timestampUtc, valueType, valueData);
                }

                DeviceSensorSlicePoint? finalPoint   = null;
                if (reader.ReadBoolean())
                {
                    var timestampUtc = reader.ReadDateTime();
                    var valueType = (ClrType)reader.ReadByte();
                    var valueData = reader.ReadValueType(valueType);

                    finalPoint = new DeviceSensorSlicePoint(timestampUtc, valueType, valueData);
                }

                var item = new DeviceSensorSliceItem(sensorIdentity, initialPoint, finalPoint);

                items.Add(item);
            }

            return new DeviceSensorSlice(items);
        }
        #endregion
    }

    #endregion
}
