/*
 * Serializes MetaTelemetryMessage objects, singly or as arrays, into the versioned binary layout
 * that MetaTelemetryReader reads. Each message is written as an Int32 version, its fixed fields,
 * an array of sensor metadata and a trailing visibility flag. Only the metadata values are
 * written. The reader rebuilds the dictionary keys from each entry's latest reading.
 */
using System.Linq;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Devices.MetaTelemetrys
{
    public class MetaTelemetryWriter : ICustomWriter<MetaTelemetryMessage[]>, ICustomWriter<MetaTelemetryMessage>
    {
        /// <summary>
        /// The message writer emits the literal 2, so this constant and that literal must be kept
        /// equal.
        /// </summary>
        public const int Version = 2;

        public void Write(SerializationStream stream, MetaTelemetryMessage[] data)
        {
            // A null array is written as an empty array, so readers receive zero messages rather
            // than null.
            stream.WriteNullableArray(data ?? new MetaTelemetryMessage[0], WriteDeviceMessage);
        }

        public void Write(SerializationStream stream, MetaTelemetryMessage dataMessage)
        {
            stream.WriteNullableClass(dataMessage, WriteDeviceMessage);
        }

        private static void WriteDeviceMessage(SerializationStream stream, MetaTelemetryMessage dataMessage)
        {
            // This version number selects ReadMessageV2 in the reader.
            stream.Write(2);

            // запись пакета данных
            // !ВАЖНО не менять порядок записи данных, если есть изменения, то увеличить версию
            stream.Write(dataMessage.DeviceId.SerialId);
            stream.Write(dataMessage.DeviceId.DeviceType);
            stream.Write(dataMessage.DataDateUtc);
            stream.Write(dataMessage.UpdateTimestampUtc);
            stream.Write(dataMessage.TotalMessageCount);
            stream.Write(dataMessage.TooManyMessages);

            // Dictionary keys are dropped here. A null dictionary is written as an empty array.
            var sensorsMetaDatas = dataMessage.SensorMetaDatas?.Values?.ToArray() ?? new SensorMetaData[0];
            stream.WriteNullableArray(sensorsMetaDatas, WriteSensorMetaData);

            // Written last because it is the field added in version 2. The reader's V2 path
            // expects it after the metadata array.
            stream.Write(dataMessage.HasChangedVisibility);
        }

        private static void WriteSensorMetaData(SerializationStream stream, SensorMetaData sensorMetaData)
        {
            WriteSensorData(stream, sensorMetaData.LatestSensorData);
            stream.Write(sensorMetaData.LatestTimestampUtc);
            WriteSensorData(stream, sensorMetaData.EarliestSensorData);
            stream.Write(sensorMetaData.EarliestTimestampUtc);
        }

        /// <summary>
        /// A null Value is written as type Null with no value bytes, whatever ValueType says. This
        /// matches the reader, which skips reading a value for Null.
        /// </summary>
        private static void WriteSensorData(SerializationStream stream, DeviceSensorData data)
        {
            var clrType = data.ValueType;
            if (data.Value == null)
                clrType = ClrType.Null;
            stream.Write((byte)clrType);
            if (clrType != ClrType.Null)
                ClrTypeHelper.WriteClrType(stream, data.ValueType, data.Value);

            stream.Write((ushort) data.DataSourceType);
            stream.Write(data.SensorPort);
        }
    }
}
