/*
 * Reads device messages, sensor readings, navigation values, and device message requests and
 * responses from the binary format DeviceMessageWriter produces. Messages, requests and responses
 * each begin with a ushort version that selects their layout. Sensor data has no version and
 * starts with a type tag byte. Each public Read wraps a private static helper in the stream's
 * nullable or array reader.
 */
using System;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Devices.Serialization
{
	public class DeviceMessageReader : ICustomReader<DeviceMessage[]>, ICustomReader<DeviceMessage>, ICustomReader<Navigation?>, ICustomReader<DeviceSensorData[]>, ICustomReader<DeviceSensorData>, ICustomReader<DeviceMessageRequest>, ICustomReader<DeviceMessagesResponse>
	{
		DeviceMessage[] ICustomReader<DeviceMessage[]>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableArray(ReadDeviceMessage);
		}

		DeviceMessage ICustomReader<DeviceMessage>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadDeviceMessage);
		}

		/// <summary>
		/// Versions 0 and 1 carry the device id as a serial string plus a numeric type, converted
		/// through ConvertFromObsolete. Version 2 carries a full DeviceId, and any other version
		/// throws SerializationException. The version is passed to DeviceMessageBuilder, so a later
		/// write branches on the same value.
		/// </summary>
		private static DeviceMessage ReadDeviceMessage(DeserializationStream stream)
		{
			ushort version = stream.ReadUInt16();

			if (version == 1 || version == 0)
			{
				DateTime messageTimeUtc = stream.ReadDateTime();
				DateTime receiveTimeUtc = stream.ReadDateTime();

				string serial = stream.ReadString();
				Guid type = CoreDevices.ScoutDevices.ConvertFromObsolete((int)stream.ReadUInt32());

				byte[] navigationData = stream.ReadByteArray();
				byte[] sensorsData = stream.ReadByteArray();

				return DeviceMessageBuilder.CreateDeviceMessage(version, new Infrastructure.Devices.DeviceId(serial, type), receiveTimeUtc, messageTimeUtc, navigationData, sensorsData);
			}

			if (version == 2)
			{
				DateTime messageTimeUtc = stream.ReadDateTime();
				DateTime receiveTimeUtc = stream.ReadDateTime();

				Infrastructure.Devices.DeviceId deviceId = stream.ReadDeviceId();

				byte[] navigationData = stream.ReadByteArray();
				byte[] sensorsData = stream.ReadByteArray();

				return DeviceMessageBuilder.CreateDeviceMessage(version, deviceId, receiveTimeUtc, messageTimeUtc, navigationData, sensorsData);
			}

			throw new System.Runtime.Serialization.SerializationException();
		}

		Navigation? ICustomReader<Navigation?>.Read(DeserializationStream stream)
		{
			return stream.ReadNullable(stream.ReadNavigation);
		}

		DeviceSensorData[] ICustomReader<DeviceSensorData[]>.Read(DeserializationStream stream)
		{
			return stream.ReadArray(ReadSensorData);
		}

		DeviceSensorData ICustomReader<DeviceSensorData>.Read(DeserializationStream stream)
		{
            return ReadSensorData(stream);
		}

	    private static DeviceSensorData ReadSensorData(DeserializationStream stream)
	    {
            // A ClrType.Null tag means no value bytes follow and the value stays null. Any other
            // tag makes ClrTypeHelper read a value of that type.
            var valueClrType = (ClrType)stream.ReadByte();
            object value = valueClrType != ClrType.Null ? ClrTypeHelper.ReadClrType(stream, valueClrType) : null;

            // The sensor type and the port are ushorts that follow the value, in the order
            // WriteSensorData uses.
            ushort typeData = stream.ReadUInt16();
            ushort deviceSensorPort = stream.ReadUInt16();

            return new DeviceSensorData((DeviceSensorDataType)typeData, deviceSensorPort, valueClrType, (ValueType)value);
	    }

	    DeviceMessagesResponse ICustomReader<DeviceMessagesResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadDeviceMessagesResponse);
		}

		private static DeviceMessagesResponse ReadDeviceMessagesResponse(DeserializationStream stream)
		{
			ushort version = stream.ReadUInt16();

			// Unlike ReadDeviceMessage, an unknown version here gives null instead of throwing,
			// and the remaining bytes are left unread.
			if (version != 1)
			{
				return null;
			}

			bool successfull = stream.ReadBoolean();

			// A successful response carries a nullable message collection. A failed one carries a
			// one-byte error code and a text instead.
			if (successfull)
			{
				return new DeviceMessagesResponse(stream.ReadNullableCollection(ReadDeviceMessage));
			}

			byte errorCode = stream.ReadByte();
			string errorText = stream.ReadString();
			return new DeviceMessagesResponse((DeviceMessagesReadErrorCode)errorCode, errorText);
		}

		DeviceMessageRequest ICustomReader<DeviceMessageRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadDeviceMessageRequest);
		}

		private static DeviceMessageRequest ReadDeviceMessageRequest(DeserializationStream stream)
		{
			ushort version = stream.ReadUInt16();

			// As with responses, an unknown version gives null. Version 1 holds a device id
			// followed by a time range.
			if (version != 1)
			{
				return null;
			}

            Infrastructure.Devices.DeviceId deviceId = stream.ReadDeviceId();
            Infrastructure.DateTimeRange dateTimeRange = stream.ReadDateTimeRange();
            return new DeviceMessageRequest(deviceId, dateTimeRange);
	    }
	}
}
