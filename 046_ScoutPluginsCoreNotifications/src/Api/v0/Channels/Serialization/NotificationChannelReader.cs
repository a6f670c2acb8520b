/*
 * Turns the custom binary format back into notification channel DTOs, single-channel responses and
 * preview collection responses. Each Read lets the stream handle the null marker and version byte,
 * then a private dispatcher switches on the version and calls the matching V1 body reader. Field
 * order in each body reader must match NotificationChannelWriter exactly. A channel configuration
 * is stored as a byte array and decoded through the serializer registered for the channel's type
 * Guid, or kept raw when none is registered.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Api.v0.Channels.Serialization
{
	/// <summary>
	///     Custom reader for NotificationChannel related classes.
	/// </summary>
	public class NotificationChannelReader :
		ICustomReader<NotificationChannelDto>,
		ICustomReader<NotificationChannelResponse>,
		ICustomReader<NotificationChannelPreviewCollectionResponse>
	{

		#region ICustomReader<T> implementation

		/// <summary>
		///    Reads version 1 of <see cref="NotificationChannelDto" />.
		/// </summary>
		public NotificationChannelDto Read(DeserializationStream stream)
		{
			// This overload is public, while the response and collection overloads are explicit
			// interface implementations reachable only through ICustomReader of that type.
			return stream.ReadNullableClassWithVersion(ReadNotificationChannel);
		}

		/// <summary>
		///    Reads version 1 of <see cref="NotificationChannelResponse" />.
		/// </summary>
		NotificationChannelResponse ICustomReader<NotificationChannelResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadNotificationChannelResponse);
		}

		/// <summary>
		///    Reads version 1 of <see cref="NotificationChannelPreviewCollectionResponse" />.
		/// </summary>
		NotificationChannelPreviewCollectionResponse ICustomReader<NotificationChannelPreviewCollectionResponse>.
			Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadChannelCollectionPreviewResponse);
		}

		#endregion

		#region Private serialization methods

		private static NotificationChannelDto ReadNotificationChannel(DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 1:
					return ReadNotificationChannelV1(stream);
			}

			// Reached for any version byte without a case. For example, a stream carrying version
			// 2 ends here instead of being misread as version 1.
			throw new SerializationException();
		}

		private static NotificationChannelResponse ReadNotificationChannelResponse(
			DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 1:
					return ReadNotificationChannelResponseV1(stream);
			}

			throw new SerializationException();
		}

		private static NotificationChannelPreviewCollectionResponse ReadChannelCollectionPreviewResponse(
			DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 1:
					return ReadChannelCollectionPreviewResponseV1(stream);
			}

			throw new SerializationException();
		}

		private static NotificationChannelPreviewCollectionResponse ReadChannelCollectionPreviewResponseV1(
			DeserializationStream stream)
		{
			// The collection body is success flag, then error message, then previews. This differs
			// from the single-channel response, where the channel sits between the flag and the
			// message.
			bool isSuccess = stream.ReadBoolean();
			string errorMessage = stream.ReadString();

			IReadOnlyList<NotificationChannelPreviewDto> channels =
				stream.ReadNullableCollection(ReadNotificationChannelPreviewV1);

			return new NotificationChannelPreviewCollectionResponse(isSuccess, channels, errorMessage);
		}

		private static NotificationChannelDto ReadNotificationChannelV1(DeserializationStream stream)
		{
			// Fields arrive as id, name, type Guid, company id, configuration, which is not the
			// constructor's parameter order. The Guid must be read before the configuration
			// because it selects the configuration serializer.
			int id = stream.ReadInt32();
			string name = stream.ReadString();
			Guid channelType = stream.ReadGuid();
			var companyId = stream.ReadInt32();
			INotificationChannelConfiguration configuration = stream.ReadNullableClass(
				() => ReadChannelConfiguration(stream, channelType));

			return new NotificationChannelDto(id, companyId, channelType, name, configuration);
		}

		private static NotificationChannelResponse ReadNotificationChannelResponseV1(DeserializationStream stream)
		{
			bool isSuccess = stream.ReadBoolean();
			// The nested channel carries a null marker but no version byte, matching the writer's
			// WriteNullableClass. That is why it goes through ReadChannel rather than the
			// versioned path.
			NotificationChannelDto channel = stream.ReadNullableClass(ReadChannel);
			string errorMessage = stream.ReadString();

			return new NotificationChannelResponse(isSuccess, channel, errorMessage);
		}

		private static NotificationChannelDto ReadChannel(DeserializationStream stream)
		{
			int id = stream.ReadInt32();
			string name = stream.ReadString();
			Guid channelType = stream.ReadGuid();
			var companyId = stream.ReadInt32();
			INotificationChannelConfiguration configuration = stream.ReadNullableClass(
				() => ReadChannelConfiguration(stream, channelType));

			return new NotificationChannelDto(id, companyId, channelType, name, configuration);
		}

		private static NotificationChannelPreviewDto ReadNotificationChannelPreviewV1(DeserializationStream stream)
		{
			int id = stream.ReadInt32();
			string name = stream.ReadString();
			Guid channelType = stream.ReadGuid();

			return new NotificationChannelPreviewDto(id, channelType, name);
		}

		private static INotificationChannelConfiguration ReadChannelConfiguration(
			DeserializationStream stream, Guid channelTypeId)
		{
			// The bytes are consumed before the serializer lookup, so the stream advances past the
			// configuration whichever branch follows.
			byte[] data = stream.ReadByteArray();

			INotificationChannelConfigurationSerializer serializer =
				NotificationChannelSerializationController.Instance.
				GetChannelConfigurationSerializer(channelTypeId);

			if (serializer == null)
			{
				// For a channel type with no registered serializer, the bytes are kept in a raw
				// configuration. The writer emits those bytes unchanged.
				return new NotificationChannelRawConfiguration(data);
			}

			ICustomReader<INotificationChannelConfiguration> reader = serializer.GetReader();

			// A serializer that exists but returns no reader is an error here. It does not fall
			// back to raw data.
			if (reader == null)
			{
				throw new SerializationException(string.Format(
					"NotificationChannel reader for type {0} is not registered.", channelTypeId));
			}

			return CustomSerializer.Instance.Deserialize(reader, data);
		}

		#endregion
	}
}
