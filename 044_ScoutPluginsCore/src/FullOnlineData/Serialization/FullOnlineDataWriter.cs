/*
 * Serializes full online data requests and responses as nullable, versioned objects tagged with
 * UnitVersion, which FullOnlineDataReader dispatches on. Each private method writes fields in a
 * fixed order that the reader's V1 methods consume in the same sequence. Null sub-collections
 * become empty ones where the reader expects a non-nullable collection. The response data list,
 * the driver and the optional scalars go through nullable writers instead.
 */
using Scout.Plugins.Core.Sensors.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors.LogicalSensors;

namespace Scout.Plugins.Core.FullOnlineData.Serialization
{
    public class FullOnlineDataWriter : ICustomWriter<FullOnlineDataRequest>, ICustomWriter<FullOnlineDataResponse>
    {
        /// <summary>
        /// Written as the version byte of every object. Raising it needs a new case in
        /// FullOnlineDataReader, which throws for versions it does not know.
        /// </summary>
        public const int UnitVersion = 1;

        private readonly SensorValuesWriter _sensorValuesWriter;

        public FullOnlineDataWriter()
        {
            _sensorValuesWriter = new SensorValuesWriter();
        }

        public void Write(SerializationStream stream, FullOnlineDataRequest data)
        {
            stream.WriteNullableClassWithVersion(data, UnitVersion, WriteUnitOnlineDataRequest);
        }

        public void Write(SerializationStream stream, FullOnlineDataResponse data)
        {
            stream.WriteNullableClassWithVersion(data, UnitVersion, WriteUnitOnlineDataResponse);
        }

        private void WriteUnitOnlineDataRequest(SerializationStream stream, FullOnlineDataRequest request)
        {
            // Null UnitIds become an empty array, so a request without ids reads back as an empty
            // collection rather than null.
            stream.WriteCollection(request.UnitIds ?? new int[0], stream.Write);
        }

        private void WriteUnitOnlineDataResponse(SerializationStream stream, FullOnlineDataResponse response)
        {
            stream.Write(response.IsSuccess);
            stream.Write(response.ErrorText);
            stream.WriteNullableCollection(response.Data, WriteUnitOnlineDataDto);
        }

        private void WriteUnitOnlineDataDto(SerializationStream stream, FullOnlineDataDto dto)
        {
            stream.Write(dto.UnitId);
            // Optional values go through WriteNullable, which the reader mirrors with ReadNullable
            // at the same position.
            stream.WriteNullable(dto.TerminalId, stream.Write);
            stream.WriteNullable(dto.DeviceId, stream.Write);
            stream.WriteNullable(dto.LastMessageTime, stream.Write);
            stream.WriteNullable(dto.NavigationTime, stream.Write);
            stream.WriteNullable(dto.CurrentNavigation, stream.Write);
            stream.WriteNullable(dto.IsCurrentNavigationValid, stream.Write);
            stream.WriteNullable(dto.LastValidNavigation, stream.Write);
            stream.Write(dto.Address);
            stream.WriteNullableClass(dto.Driver, WriteUnitOnlineDataDriverDto);
            stream.WriteNullable(dto.ConnectionTime, stream.Write);
            // Null SensorValues become an empty array because the reader uses ReadCollection here,
            // not a nullable read.
            stream.WriteCollection(dto.SensorValues ?? new FullOnlineDataSensorValue[]{}, WriteSensorValueExt);
            stream.Write(dto.HasLogicalSensors);
        }

        private void WriteUnitOnlineDataDriverDto(SerializationStream stream, FullOnlineDataDriverDto driver)
        {
            stream.Write(driver.IsDriverCorrect);
            stream.Write(driver.FirstName);
            stream.Write(driver.LastName);
            stream.Write(driver.PatronymicName);
            stream.Write(driver.Token);
        }

        private void WriteSensorValueExt(SerializationStream stream, FullOnlineDataSensorValue data)
        {
            stream.Write(data.DisplaySensorValue);
            stream.Write(data.DisplaySensorName);
            stream.Write(data.SensorNumber);
            // SensorType is narrowed to ushort; the reader reads a UInt16 and casts it back.
            stream.Write((ushort)data.SensorType);
        }
    }
}
