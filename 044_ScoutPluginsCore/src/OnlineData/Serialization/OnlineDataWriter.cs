using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Serialization;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.OnlineData.Serialization
{
    /// <summary>
    /// Writes unit and terminal online-data requests and replies. Each kind carries its own
    /// version, and a null list goes out as an empty one.
    /// </summary>
    public class OnlineDataWriter :
        ICustomWriter<UnitOnlineDataRequest>,
        ICustomWriter<UnitOnlineDataResponse>,
        ICustomWriter<TerminalOnlineDataRequest>,
        ICustomWriter<TerminalOnlineDataResponse>
    {
        /// <summary>
        /// Unit and terminal versions are separate. Changing the field layout of one kind should
        /// raise only that kind's constant.
        /// </summary>
        public const int UnitVersion = 2;
        public const int TerminalVersion = 1;

        private readonly SensorValuesWriter _sensorValuesWriter;

        /// <summary>
        /// The sensor writer is created once and shared by every request and reply this instance
        /// writes.
        /// </summary>
        public OnlineDataWriter()
        {
            _sensorValuesWriter = new SensorValuesWriter();
        }

        public void Write(SerializationStream stream, UnitOnlineDataRequest data)
        {
            stream.WriteNullableClassWithVersion(data, UnitVersion, WriteUnitOnlineDataRequest);
        }

        public void Write(SerializationStream stream, UnitOnlineDataResponse data)
        {
            stream.WriteNullableClassWithVersion(data, UnitVersion, WriteUnitOnlineDataResponse);
        }

        public void Write(SerializationStream stream, TerminalOnlineDataRequest data)
        {
            stream.WriteNullableClassWithVersion(data, TerminalVersion, WriteTerminalOnlineDataRequest);
        }

        public void Write(SerializationStream stream, TerminalOnlineDataResponse data)
        {
            stream.WriteNullableClassWithVersion(data, TerminalVersion, WriteTerminalOnlineDataResponse);
        }

        #region Private

        private void WriteUnitOnlineDataRequest(SerializationStream stream, UnitOnlineDataRequest request)
        {
            stream.WriteCollection(request.UnitIds ?? new ReadOnlyList<int>(), stream.Write);
            stream.Write(request.NeedDeviceId);
            stream.Write(request.NeedNavigation);
            stream.Write(request.NeedAddresss);
            stream.Write(request.NeedDriver);
            stream.Write(request.NeedConnectionInfo);
            // Sensor definitions are laid out by SensorValuesWriter, the same writer the reply
            // values use.
            stream.WriteCollection(request.Sensors ?? new ReadOnlyList<SensorDefinition>(), _sensorValuesWriter.Write);
        }

        private void WriteUnitOnlineDataResponse(SerializationStream stream, UnitOnlineDataResponse response)
        {
            stream.Write(response.IsSuccess);
            stream.Write(response.ErrorText);
            // A null Data is replaced by an empty list, so a missing result and an empty one come
            // out the same.
            stream.WriteNullableCollection(response.Data ?? new ReadOnlyList<UnitOnlineDataDto>(), WriteUnitOnlineDataDto);
        }

        /// <summary>
        /// The order of these writes is the binary layout. Reordering, adding or dropping a field
        /// changes what is read back unless UnitVersion changes with it.
        /// </summary>
        private void WriteUnitOnlineDataDto(SerializationStream stream, UnitOnlineDataDto dto)
        {
            stream.Write(dto.UnitId);
            stream.WriteNullable(dto.DeviceId, stream.Write);
            stream.WriteNullable(dto.LastMessageTime, stream.Write);
            stream.WriteNullable(dto.NavigationTime, stream.Write);
            stream.WriteNullable(dto.CurrentNavigation, stream.Write);
            stream.WriteNullable(dto.IsCurrentNavigationValid, stream.Write);
            stream.WriteNullable(dto.LastValidNavigation, stream.Write);
            stream.Write(dto.Address);
            stream.WriteNullableClass(dto.Driver, WriteUnitOnlineDataDriverDto);
            stream.WriteNullable(dto.ConnectionTime, stream.Write);
            stream.WriteNullable(dto.TotalMessageCount, stream.Write);
            stream.WriteCollection(dto.SensorValues ?? new ReadOnlyList<SensorValue>(), _sensorValuesWriter.Write);
        }

        private void WriteUnitOnlineDataDriverDto(SerializationStream stream, UnitOnlineDataDriverDto driver)
        {
            stream.Write(driver.IsDriverCorrect);
            stream.Write(driver.FirstName);
            stream.Write(driver.LastName);
            stream.Write(driver.PatronymicName);
            stream.Write(driver.Token);
        }

        private void WriteTerminalOnlineDataRequest(SerializationStream stream, TerminalOnlineDataRequest request)
        {
            stream.WriteCollection(request.TerminalIds ?? new ReadOnlyList<int>(), stream.Write);
            stream.Write(request.NeedDeviceId);
            stream.Write(request.NeedNavigation);
            stream.Write(request.NeedAddresss);
            stream.Write(request.NeedDriver);
            stream.Write(request.NeedConnectionInfo);
            stream.WriteCollection(request.Sensors ?? new ReadOnlyList<SensorDefinition>(), _sensorValuesWriter.Write);
        }

        private void WriteTerminalOnlineDataResponse(SerializationStream stream, TerminalOnlineDataResponse response)
        {
            stream.Write(response.IsSuccess);
            stream.Write(response.ErrorText);
            stream.WriteNullableCollection(response.Data ?? new ReadOnlyList<TerminalOnlineDataDto>(), WriteTerminalOnlineDataDto);
        }

        /// <summary>
        /// Mirrors the unit DTO layout field for field, with TerminalId in place of UnitId. Changes
        /// here are versioned by TerminalVersion.
        /// </summary>
        private void WriteTerminalOnlineDataDto(SerializationStream stream, TerminalOnlineDataDto dto)
        {
            stream.Write(dto.TerminalId);
            stream.WriteNullable(dto.DeviceId, stream.Write);
            stream.WriteNullable(dto.LastMessageTime, stream.Write);
            stream.WriteNullable(dto.NavigationTime, stream.Write);
            stream.WriteNullable(dto.CurrentNavigation, stream.Write);
            stream.WriteNullable(dto.IsCurrentNavigationValid, stream.Write);
            stream.WriteNullable(dto.LastValidNavigation, stream.Write);
            stream.Write(dto.Address);
            // Terminals reuse the unit driver writer, so a change there alters both the unit and
            // the terminal streams.
            stream.WriteNullableClass(dto.Driver, WriteUnitOnlineDataDriverDto);
            stream.WriteNullable(dto.ConnectionTime, stream.Write);
            stream.WriteNullable(dto.TotalMessageCount, stream.Write);
            stream.WriteCollection(dto.SensorValues ?? new ReadOnlyList<SensorValue>(), _sensorValuesWriter.Write);
        }

        #endregion  
    }
}
