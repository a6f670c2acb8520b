/*
 * Writes a device sensor slice in the layout that the matching DeviceSensorSliceReader reads:
 * version byte, item count, and for each item the port, the data type and two optional points with
 * presence flags.
 */
using System;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors.Serialization.Obsolete
{
    #region class DeviceSensorSliceWriter

    public class DeviceSensorSliceWriter
    {
        #region Private members

        private const Byte Version = 1;

        #endregion
        #region Public members

        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, DeviceSensorSlice slice)
        {
            if (writer == null)
                return;

            // The version is written before the null checks, so even an empty result starts with a
            // header the reader accepts.
            writer.WriteByte(Version);
            // A null slice or a null item list is written as zero items, which the reader turns
            // into an empty DeviceSensorSlice.
            if (slice == null || slice.Items == null)
            {
                writer.WriteLength(0);
                return;
            }

            writer.WriteLength(slice.Items.Count);
            foreach (var item in slice.Items)
            {
                writer.WriteUInt16(item.SensorIdentity.SensorPort);
                writer.WriteUInt16((UInt16)item.SensorIdentity.DataSourceType);

                // The flag is written whether or not a point exists, so the reader knows whether a
                // timestamp, a type and a value follow.
                writer.WriteBoolean(item.InitialPoint.HasValue);
                if (item.InitialPoint.HasValue)
                {
                    var point = item.InitialPoint.Value;

                    writer.WriteDateTime(point.TimestampUtc);
                    writer.WriteByte((Byte)point.ValueType);
                    writer.WriteValueType(point.Value, point.ValueType);
                }

                writer.WriteBoolean(item.FinalPoint.HasValue);
                if (item.FinalPoint.HasValue)
                {
                    var point = item.FinalPoint.Value;

                    writer.WriteDateTime(point.TimestampUtc);
                    writer.WriteByte((Byte)point.ValueType);
                    writer.WriteValueType(point.Value, point.ValueType);
                }
            }
        }

        #endregion
    }

    #endregion
}
