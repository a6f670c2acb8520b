/*
 * Serializes online-data requests and responses for units and terminals, along with telemetry
 * visibility changes and sensor custom data, into a SerializationStream. Each public Write
 * overload passes its object to WriteNullableClassWithVersion with a layout version constant and a
 * private method that writes the fields in a fixed order, so any reader must consume them in that
 * same order. Sensor definitions and values go through the one SensorValuesWriter created in the
 * constructor. Most collections that are null are replaced by empty ones before writing, so they
 * go out as empty rather than absent.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Serialization;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.OnlineData.Serialization
{
    public class OnlineDataWriter :
        ICustomWriter<UnitOnlineDataRequest>,
        ICustomWriter<UnitOnlineDataResponse>,
        ICustomWriter<TerminalOnlineDataRequest>,
        ICustomWriter<TerminalOnlineDataResponse>,
        ICustomWriter<OnlineDataRequest>,
        ICustomWriter<TerminalOnlineDataDtoCollection>,
        ICustomWriter<ChangeTelemetryVisibilityRequest>,
        ICustomWriter<UnitOnlineDataSensorCustomsRequest>,
        ICustomWriter<UnitOnlineDataSensorCustomsResponse>
    {
        /// <summary>
        /// Written with unit request and response bodies; the layouts it covers are produced by
        /// WriteUnitOnlineDataRequest, WriteUnitOnlineDataResponse, WriteUnitOnlineDataDto and the
        /// shared driver writer.
        /// </summary>
        public const int UnitVersion = 2;
        /// <summary>
        /// Written with terminal request and response bodies, whose layouts come from the terminal
        /// writers below and the driver writer shared with units.
        /// </summary>
        public const int TerminalVersion = 1;
        /// <summary>
        /// The remaining kinds (the old terminal request and list, visibility, sensor customs)
        /// have one layout each so far.
        /// </summary>
        public const int OtherVersion = 1;

        /// <summary>
        /// One instance serves every sensor definition and sensor value list in this class.
        /// </summary>
        private readonly SensorValuesWriter _sensorValuesWriter;

        public OnlineDataWriter()
        {
            _sensorValuesWriter = new SensorValuesWriter();
        }

        /// <summary>
        /// Each public overload hands the stream helper a version and a private writer as a
        /// delegate, so the body is written only through that helper.
        /// </summary>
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

        public void Write(SerializationStream stream, OnlineDataRequest data)
        {
            stream.WriteNullableClassWithVersion(data, OtherVersion, WriteOnlineDataRequest);
        }

        public void Write(SerializationStream stream, TerminalOnlineDataDtoCollection data)
        {
            stream.WriteNullableClassWithVersion(data, OtherVersion, WriteTerminalOnlineDataDtoCollection);
        }

        public void Write(SerializationStream stream, ChangeTelemetryVisibilityRequest data)
        {
            stream.WriteNullableClassWithVersion(data, OtherVersion, WriteChangeTelemetryVisibilityRequest);
        }

        public void Write(SerializationStream stream, UnitOnlineDataSensorCustomsRequest data)
        {
            stream.WriteNullableClassWithVersion(data, OtherVersion, WriteUnitOnlineDataSensorCustomsRequest);
        }

        public void Write(SerializationStream stream, UnitOnlineDataSensorCustomsResponse data)
        {
            stream.WriteNullableClassWithVersion(data, OtherVersion, WriteUnitOnlineDataSensorCustomsResponse);
        }

        #region Private

        /// <summary>
        /// Terminal entries are written with the stream's own Write and sensors with the shared
        /// sensor writer, terminals first.
        /// </summary>
        private void WriteOnlineDataRequest(SerializationStream stream, OnlineDataRequest request)
        {
            stream.WriteArray(request.Terminals, stream.Write);
            stream.WriteArray(request.Sensors, _sensorValuesWriter.Write);
        }

        /// <summary>
        /// Uses the same DTO writer as the terminal response, so a change to
        /// WriteTerminalOnlineDataDto alters this payload too, even though it is stamped with
        /// OtherVersion rather than TerminalVersion.
        /// </summary>
        private void WriteTerminalOnlineDataDtoCollection(SerializationStream stream, TerminalOnlineDataDtoCollection collection)
        {
            stream.WriteArray(collection.Terminals, WriteTerminalOnlineDataDto);
        }

        /// <summary>
        /// Order is device id, then the message id array, then the visibility value.
        /// </summary>
        private static void WriteChangeTelemetryVisibilityRequest(SerializationStream stream, ChangeTelemetryVisibilityRequest request)
        {
            stream.Write(request.DeviceId);
            stream.WriteArray(request.MessageIds, WriteDeviceMessageDbId);
            stream.Write(request.VisibilityValue);
        }

        /// <summary>
        /// Each message id goes out as two fields, HourDelta first and MessageTimeCrc second.
        /// </summary>
        private static void WriteDeviceMessageDbId(SerializationStream stream, DeviceMessageDbId id)
        {
            stream.Write(id.HourDelta);
            stream.Write(id.MessageTimeCrc);
        }

        /// <summary>
        /// A null UnitIds or Sensors is written as an empty collection, so a reader gets zero items
        /// rather than a missing list.
        /// </summary>
        private void WriteUnitOnlineDataSensorCustomsRequest(SerializationStream stream, UnitOnlineDataSensorCustomsRequest request)
        {
            stream.WriteCollection(request.UnitIds ?? new ReadOnlyList<int>(), stream.Write);
            stream.WriteCollection(request.Sensors ?? new ReadOnlyList<SensorDefinition>(), _sensorValuesWriter.Write);
        }

        /// <summary>
        /// Data goes to WriteNullableCollection unchanged, whereas the unit and terminal responses
        /// replace a null list with an empty one first.
        /// </summary>
        private static void WriteUnitOnlineDataSensorCustomsResponse(SerializationStream stream, UnitOnlineDataSensorCustomsResponse response)
        {
            stream.Write(response.IsSuccess);
            stream.Write(response.ErrorText);
            stream.WriteNullableCollection(response.Data, WriteUnitOnlineDataSensorCustomsDto);
        }

        private static void WriteUnitOnlineDataSensorCustomsDto(SerializationStream stream, UnitOnlineDataSensorCustomsDto dto)
        {
            stream.Write(dto.UnitId);
            // A null CustomDatas is written as an empty collection.
            stream.WriteCollection(dto.CustomDatas ?? new ReadOnlyList<SensorCustomData>(), WriteSensorCustomData);
        }

        private static void WriteSensorCustomData(SerializationStream stream, SensorCustomData data)
        {
            // The cast fixes the written width to a ushort, whatever SensorType is declared as.
            stream.Write((ushort)data.SensorType);
            stream.Write(data.SensorNumber);
            stream.Write(data.SensorName);
            stream.Write(data.MeasureName);
            stream.Write(data.TrueText);
            stream.Write(data.FalseText);
        }

        /// <summary>
        /// Layout is unit ids, then the five Need values in this order, then sensor definitions;
        /// the terminal request writes the same sequence with terminal ids.
        /// </summary>
        private void WriteUnitOnlineDataRequest(SerializationStream stream, UnitOnlineDataRequest request)
        {
            stream.WriteCollection(request.UnitIds ?? new ReadOnlyList<int>(), stream.Write);
            stream.Write(request.NeedDeviceId);
            stream.Write(request.NeedNavigation);
            stream.Write(request.NeedAddresss);
            stream.Write(request.NeedDriver);
            stream.Write(request.NeedConnectionInfo);
            stream.WriteCollection(request.Sensors ?? new ReadOnlyList<SensorDefinition>(), _sensorValuesWriter.Write);
        }

        private void WriteUnitOnlineDataResponse(SerializationStream stream, UnitOnlineDataResponse response)
        {
            stream.Write(response.IsSuccess);
            stream.Write(response.ErrorText);
            // Because null Data is replaced by an empty list, the collection passed here is never
            // null, so a null list and an empty list look the same to a reader.
            stream.WriteNullableCollection(response.Data ?? new ReadOnlyList<UnitOnlineDataDto>(), WriteUnitOnlineDataDto);
        }

        /// <summary>
        /// Optional values each go through WriteNullable with the stream's Write for the inner
        /// value; Address is written directly, and Driver goes through WriteNullableClass with the
        /// driver writer.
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

        /// <summary>
        /// Shared by unit and terminal DTOs, so changing these five fields changes both layouts.
        /// </summary>
        private void WriteUnitOnlineDataDriverDto(SerializationStream stream, UnitOnlineDataDriverDto driver)
        {
            stream.Write(driver.IsDriverCorrect);
            stream.Write(driver.FirstName);
            stream.Write(driver.LastName);
            stream.Write(driver.PatronymicName);
            stream.Write(driver.Token);
        }

        /// <summary>
        /// Mirrors the unit request field for field, with TerminalIds in place of UnitIds.
        /// </summary>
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
            // As in the unit response, null Data is written as an empty collection.
            stream.WriteNullableCollection(response.Data ?? new ReadOnlyList<TerminalOnlineDataDto>(), WriteTerminalOnlineDataDto);
        }

        /// <summary>
        /// Field order matches WriteUnitOnlineDataDto, with TerminalId in place of UnitId, and null
        /// SensorValues is written as an empty collection.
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
            stream.WriteNullableClass(dto.Driver, WriteUnitOnlineDataDriverDto);
            stream.WriteNullable(dto.ConnectionTime, stream.Write);
            stream.WriteNullable(dto.TotalMessageCount, stream.Write);
            stream.WriteCollection(dto.SensorValues ?? new ReadOnlyList<SensorValue>(), _sensorValuesWriter.Write);
        }

        #endregion  
    }
}
