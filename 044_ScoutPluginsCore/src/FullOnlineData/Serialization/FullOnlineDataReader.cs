/*
 * Deserializes full online data requests and responses from a versioned stream format. Each Read
 * passes a version-dispatch method to ReadNullableClassWithVersion, which supplies the stored
 * version byte. Only version 1 is understood; any other value throws a SerializationException
 * naming the version. The V1 readers consume fields strictly in the order FullOnlineDataWriter
 * writes them, so a field added on one side must sit at the same position on the other. A new
 * writer version needs a matching case here.
 */
using Scout.Plugins.Core.Sensors.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.FullOnlineData.Serialization
{
    public class FullOnlineDataReader : ICustomReader<FullOnlineDataRequest>, ICustomReader<FullOnlineDataResponse>
    {
        private readonly SensorValuesReader _sensorValuesReader;

        public FullOnlineDataReader()
        {
            _sensorValuesReader = new SensorValuesReader();
        }

        FullOnlineDataRequest ICustomReader<FullOnlineDataRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadUnitOnlineDataRequest);
        }

        FullOnlineDataResponse ICustomReader<FullOnlineDataResponse>.Read(DeserializationStream stream)
        {
            return stream
                .ReadNullableClassWithVersion(ReadUnitOnlineDataResponse);
        }

        private FullOnlineDataRequest ReadUnitOnlineDataRequest(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                // This matches FullOnlineDataWriter.UnitVersion; a stored version 2, for example,
                // falls to the default branch and throws.
                case 1:
                    return ReadUnitOnlineDataRequestV1(stream);
                default:
                    throw new System.Runtime.Serialization.SerializationException($"version {version}");
            }
        }

        private FullOnlineDataResponse ReadUnitOnlineDataResponse(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return ReadUnitOnlineDataResponseV1(stream);
                default:
                    throw new System.Runtime.Serialization.SerializationException($"version {version}");
            }
        }

        private FullOnlineDataRequest ReadUnitOnlineDataRequestV1(DeserializationStream stream)
        {
            // Unit ids are read as a non-nullable collection; the writer writes an empty array for
            // null UnitIds, so the two stay aligned.
            return new FullOnlineDataRequest(stream.ReadCollection(stream.ReadInt32));
        }

        private FullOnlineDataResponse ReadUnitOnlineDataResponseV1(DeserializationStream stream)
        {
            // Order is success flag, error text, then a nullable collection of unit entries, the
            // same order WriteUnitOnlineDataResponse uses.
            var isSuccess = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var data = stream.ReadNullableCollection(ReadUnitOnlineDataDtoV1);
            return new FullOnlineDataResponse(isSuccess, data, errorText);
        }

        private FullOnlineDataDto ReadUnitOnlineDataDtoV1(DeserializationStream stream)
        {
            // C# evaluates arguments left to right, so these thirteen reads follow the writer's
            // field order: UnitId, TerminalId, DeviceId, LastMessageTime, NavigationTime,
            // CurrentNavigation, IsCurrentNavigationValid, LastValidNavigation, Address, Driver,
            // ConnectionTime, SensorValues, HasLogicalSensors.
            return new FullOnlineDataDto(stream.ReadInt32(),
                stream.ReadNullable(stream.ReadInt32),
                stream.ReadNullable(stream.ReadDeviceId),
                stream.ReadNullable(stream.ReadDateTime),
                stream.ReadNullable(stream.ReadDateTime),
                stream.ReadNullable(stream.ReadNavigation),
                stream.ReadNullable(stream.ReadBoolean),
                stream.ReadNullable(stream.ReadNavigation),
                stream.ReadString(),
                stream.ReadNullableClass(ReadUnitOnlineDataDriverDtoV1),
                stream.ReadNullable(stream.ReadDateTime),
                stream.ReadCollection(ReadSensorValueExtV1),
                stream.ReadBoolean()
            );
        }

        private FullOnlineDataDriverDto ReadUnitOnlineDataDriverDtoV1(DeserializationStream stream)
        {
            // Reads a flag followed by four strings, the order in which the writer emits
            // IsDriverCorrect, FirstName, LastName, PatronymicName and Token.
            return new FullOnlineDataDriverDto(stream.ReadBoolean(),
                stream.ReadString(),
                stream.ReadString(),
                stream.ReadString(),
                stream.ReadString());
        }

        private FullOnlineDataSensorValue ReadSensorValueExtV1(DeserializationStream stream)
        {
            // Values go into locals first because the stream order (value, name, number, type)
            // differs from the constructor's order, which takes type before number.
            var displaySensorValue = stream.ReadString();
            var displaySensorName = stream.ReadString();
            var sensorNumber = stream.ReadUInt16();
            // The type travels as a UInt16 and is cast back to SensorType.
            var sensorType = (Sensors.SensorType)stream.ReadUInt16();
            return new FullOnlineDataSensorValue(
                displaySensorValue,
                displaySensorName,
                sensorType,
                sensorNumber);
        }
    }
}
