/*
 * Writes device messages, sensor readings, navigation values, and device message requests and
 * responses in the binary format DeviceMessageReader parses. Each message writes its own Version
 * and branches on it to choose how the device id is encoded. Requests and responses are stamped
 * with the fixed _DeviceMesasgesVersion. Public Write methods wrap private helpers in the stream's
 * nullable or array writers.
 */
using System;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Devices.Serialization
{
	public class DeviceMessageWriter : ICustomWriter<DeviceMessage[]>, ICustomWriter<DeviceMessage>, ICustomWriter<Navigation?>, ICustomWriter<DeviceSensorData[]>, ICustomWriter<DeviceSensorData>, ICustomWriter<DeviceMessageRequest>, ICustomWriter<DeviceMessagesResponse>
	{
		/// <summary>
		/// Version 1 is the only layout that ReadDeviceMessageRequest and
		/// ReadDeviceMessagesResponse accept.
		/// </summary>
		private readonly ushort _DeviceMesasgesVersion = 1;

		public void Write(SerializationStream stream, DeviceMessage[] data)
		{
			// A null array is written as an empty one, so readers receive an empty array instead
			// of null.
			stream.WriteNullableArray(data ?? new DeviceMessage[0], WriteDeviceMessage);
		}

		public void Write(SerializationStream stream, DeviceMessage dataMessage)
		{
			stream.WriteNullableClass(dataMessage, WriteDeviceMessage);
		}

		private static void WriteDeviceMessage(SerializationStream stream, DeviceMessage dataMessage)
		{
			stream.Write(dataMessage.Version);
			stream.Write(dataMessage.ReceiveTimeUtc);
			stream.Write(dataMessage.MessageTimeUtc);

			// Versions 0 and 1 use the serial plus numeric type encoding through
			// ConvertToObsolete. Version 2 writes the whole DeviceId.
			if (dataMessage.Version == 1 || dataMessage.Version == 0)
			{
				stream.Write(dataMessage.DeviceId.SerialId);
				stream.Write((uint)CoreDevices.ScoutDevices.ConvertToObsolete(dataMessage.DeviceId.DeviceType));
			}

			if (dataMessage.Version == 2)
			{
				stream.Write(dataMessage.DeviceId);
			}

			stream.Write(dataMessage.NavigationData);
			stream.Write(dataMessage.SensorsData);
		}

	    private static void WriteSensorData(SerializationStream stream, DeviceSensorData data)
	    {
            ClrType clrType = data.ValueType;
            // A missing value forces the ClrType.Null tag, so no value bytes are written, whatever
            // ValueType holds.
            if (data.Value == null)
            {
                clrType = ClrType.Null;
            }
            stream.Write((byte)clrType);
            if (clrType != ClrType.Null)
            {
                ClrTypeHelper.WriteClrType(stream, data.ValueType, data.Value);
            }

            stream.Write((ushort)data.DataSourceType);
            stream.Write(data.SensorPort);
        }

        void ICustomWriter<Navigation?>.Write(SerializationStream stream, Navigation? data)
		{
			stream.WriteNullable(data, stream.Write);
		}

		void ICustomWriter<DeviceSensorData[]>.Write(SerializationStream stream, DeviceSensorData[] data)
		{
			stream.WriteArray(data, WriteSensorData);
		}

		void ICustomWriter<DeviceSensorData>.Write(SerializationStream stream, DeviceSensorData data)
		{
            WriteSensorData(stream, data);
		}

		public void Write(SerializationStream stream, DeviceMessageRequest request)
		{
			stream.WriteNullableClass(request, WriteDeviceMessageRequest);
		}

		private void WriteDeviceMessageRequest(SerializationStream stream, DeviceMessageRequest request)
		{
			stream.Write(_DeviceMesasgesVersion);
			stream.Write(request.DeviceId);
			stream.Write(request.TimeRangeUtc);
		}

		void ICustomWriter<DeviceMessagesResponse>.Write(SerializationStream stream, DeviceMessagesResponse data)
		{
			stream.WriteNullableClass(data, WriteDeviceMessagesResponse);
		}

		private void WriteDeviceMessagesResponse(SerializationStream stream, DeviceMessagesResponse data)
		{
			stream.Write(_DeviceMesasgesVersion);
			stream.Write(data.IsSuccess);

			if (data.IsSuccess)
			{
				stream.WriteNullableCollection(data.DeviceMessages, WriteDeviceMessage);
				return;
			}

			// A failed response without an error code is sent as code 0.
			stream.Write(data.ErrorCode != null ? (byte)data.ErrorCode.Value : (byte)0);
			stream.Write(data.ErrorText);
		}
	}
}
