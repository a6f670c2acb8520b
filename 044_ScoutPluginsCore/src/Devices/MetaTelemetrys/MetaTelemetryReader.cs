/*
 * Deserializes MetaTelemetryMessage objects, singly or as arrays, from the binary format produced
 * by MetaTelemetryWriter. Each message starts with an Int32 version that selects the layout.
 * Version 2 equals version 1 plus a trailing visibility flag. Field order must mirror the writer
 * exactly, or every later field is misread.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Devices.MetaTelemetrys
{
    public class MetaTelemetryReader : ICustomReader<MetaTelemetryMessage[]>, ICustomReader<MetaTelemetryMessage>
    {
        /// <summary>
        /// Array form: the stream's nullable-array helper calls ReadMessage once per element.
        /// </summary>
        MetaTelemetryMessage[] ICustomReader<MetaTelemetryMessage[]>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableArray(ReadMessage);
        }

        MetaTelemetryMessage ICustomReader<MetaTelemetryMessage>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadMessage);
        }

        /// <summary>
        /// Unknown versions throw SerializationException, so data written by a newer writer cannot
        /// be read silently with the wrong layout.
        /// </summary>
        private static MetaTelemetryMessage ReadMessage(DeserializationStream stream)
        {
            var dataVersion = stream.ReadInt32();
            switch (dataVersion)
            {
                case 2:
                    return ReadMessageV2(stream);
                case 1:
                    return ReadMessageV1(stream);
                default:
                    throw new SerializationException(string.Format("version={0}", dataVersion));
            }
        }

        /// <summary>
        /// Reads the same fields as V1 and then one extra boolean. That boolean must come after the
        /// metadata array because the writer emits it last.
        /// </summary>
        private static MetaTelemetryMessage ReadMessageV2(DeserializationStream stream)
        {
            // чтение в той же последовательности что и запись
            var deviceSerialId = stream.ReadString();
            var deviceType = stream.ReadGuid();
            var dataUtcDate = stream.ReadDateTime();
            var updateTimestampUtc = stream.ReadDateTime();
            var totalMessageCount = stream.ReadInt64();
            var tooManyMessages = stream.ReadBoolean();

            // A null metadata array is turned into an empty dictionary, never a null one.
            var metadatas = stream.ReadNullableArray(ReadSensorMetaDataV1);
            var metadatasColl = new System.Collections.Generic.Dictionary<DeviceSensorIdentity, SensorMetaData>();

            if (metadatas != null)
            {
                foreach (var metadata in metadatas)
                {
                    // The dictionary key is rebuilt from the latest reading's source type and
                    // port. If two entries share a key, the later one replaces the earlier.
                    var key = new DeviceSensorIdentity(metadata.LatestSensorData.DataSourceType, metadata.LatestSensorData.SensorPort);
                    metadatasColl[key] = metadata;
                }
            }

            var hasChangedVisibility = stream.ReadBoolean();

            return new MetaTelemetryMessage(new DeviceId(deviceType, deviceSerialId), dataUtcDate, updateTimestampUtc, metadatasColl, totalMessageCount, tooManyMessages, hasChangedVisibility);
        }

        private static MetaTelemetryMessage ReadMessageV1(DeserializationStream stream)
        {
            // чтение в той же последовательности что и запись
            var deviceSerialId = stream.ReadString();
            var deviceType = stream.ReadGuid();
            var dataUtcDate = stream.ReadDateTime();
            var updateTimestampUtc = stream.ReadDateTime();
            var totalMessageCount = stream.ReadInt64();
            var tooManyMessages = stream.ReadBoolean();

            var metadatas = stream.ReadNullableArray(ReadSensorMetaDataV1);
            var metadatasColl = new System.Collections.Generic.Dictionary<DeviceSensorIdentity, SensorMetaData>();

            if (metadatas != null)
            {
                foreach (var metadata in metadatas)
                {
                    var key = new DeviceSensorIdentity(metadata.LatestSensorData.DataSourceType, metadata.LatestSensorData.SensorPort);
                    metadatasColl[key] = metadata;
                }
            }
            // Version 1 has no visibility field, so hasChangedVisibility is fixed to false.
            return new MetaTelemetryMessage(new DeviceId(deviceType, deviceSerialId), dataUtcDate, updateTimestampUtc, metadatasColl, totalMessageCount, tooManyMessages, false);
        }

        /// <summary>
        /// Order per entry: latest data, latest timestamp, earliest data, earliest timestamp.
        /// </summary>
        private static SensorMetaData ReadSensorMetaDataV1(DeserializationStream stream)
        {
            var latestedSensorData = ReadSensorData(stream);
            var latestTimestampUtc = stream.ReadDateTime();
            var earliestSensorData = ReadSensorData(stream);
            var earliestTimestampUtc = stream.ReadDateTime();
            return new SensorMetaData(latestedSensorData, latestTimestampUtc, earliestSensorData, earliestTimestampUtc);
        }

        /// <summary>
        /// Layout: one type byte, then the value only when the type is not Null, then a UInt16 data
        /// source type and a UInt16 sensor port.
        /// </summary>
        private static DeviceSensorData ReadSensorData(DeserializationStream stream)
        {
            var clrType = (ClrType) stream.ReadByte();
            var value = clrType != ClrType.Null ? ClrTypeHelper.ReadClrType(stream, clrType) : null;

            var dataSourceType = (DeviceSensorDataType) stream.ReadUInt16();
            var sensorPort = stream.ReadUInt16();

            return new DeviceSensorData(dataSourceType, sensorPort, clrType, value);
        }
    }
}
