/*
 * Writes notification channel DTOs, single-channel responses and preview collection responses in
 * the binary layout NotificationChannelReader expects. Each public Write emits a null marker and
 * version 1 via WriteNullableClassWithVersion, then a private body writer writes fields in a fixed
 * order. A configuration becomes a byte array through the serializer registered for its channel
 * type, or is copied back verbatim when it is raw data.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Core.Notifications.Api.v0.Channels.Serialization
{
	/// <summary>
	///     Custom writer for NotificationChannel related classes.
	/// </summary>
	public class NotificationChannelWriter :
		ICustomWriter<NotificationChannelDto>,
		ICustomWriter<NotificationChannelResponse>,
		ICustomWriter<NotificationChannelPreviewCollectionResponse>
	{
		#region Constants

		/// <summary>
		/// Every top-level type is tagged with this version. The reader's switches only accept 1,
		/// so any other value makes them throw SerializationException.
		/// </summary>
		private const int Version = 1;

		#endregion

		#region ICustomWriter<T> implementation

		/// <summary>
		///    Writes version 1 of <see cref="NotificationChannelDto" />.
		/// </summary>
		public void Write(SerializationStream stream, NotificationChannelDto data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteNotificationChannel);
		}

		/// <summary>
		///    Writes version 1 of <see cref="NotificationChannelResponse" />.
		/// </summary>
		public void Write(SerializationStream stream, NotificationChannelResponse data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteNotificationChannelResponse);
		}

		/// <summary>
		///    Writes version 1 of <see cref="NotificationChannelPreviewCollectionResponse" />.
		/// </summary>
		public void Write(SerializationStream stream, NotificationChannelPreviewCollectionResponse data)
		{
			stream.WriteNullableClassWithVersion(data, Version, WriteChannelPreviewCollectionResponse);
		}

		#endregion

		#region private Write methods according to given version

		private static void WriteChannelPreviewCollectionResponse(
			SerializationStream stream, NotificationChannelPreviewCollectionResponse data)
		{
			stream.Write(data.IsSuccess);
			stream.Write(data.ErrorMessage);
			// A null Channels list is replaced by an empty one before writing. ErrorMessage
			// precedes the list to match the reader's order.
			stream.WriteNullableCollection(data.Channels ?? new ReadOnlyList<NotificationChannelPreviewDto>(), WriteNotificationChannelPreview);
		}

		private static void WriteNotificationChannel(SerializationStream stream, NotificationChannelDto data)
		{
			stream.Write(data.Id);
			stream.Write(data.Name);
			// The type Guid comes before the configuration so the reader can pick the
			// configuration serializer first.
			stream.Write(data.ChannelTypeId);

			stream.Write(data.CompanyId);
			stream.WriteNullableClass(
				data.Configuration, configuration => WriteChannelConfiguration(stream, data.ChannelTypeId, configuration));
		}

		private static void WriteNotificationChannelResponse(
			SerializationStream stream, NotificationChannelResponse data)
		{
			stream.Write(data.IsSuccess);
			// The nested channel gets a null marker but no version byte, mirrored by the reader's
			// ReadChannel.
			stream.WriteNullableClass(data.Channel, WriteNotificationChannel);
			stream.Write(data.ErrorMessage);
		}

		private static void WriteNotificationChannelPreview(
			SerializationStream stream, NotificationChannelPreviewDto data)
		{
			stream.Write(data.Id);
			stream.Write(data.Name);
			stream.Write(data.ChannelTypeId);
		}

		#endregion

		#region Private methods

		private static void WriteChannelConfiguration(
			SerializationStream stream, Guid channelType, INotificationChannelConfiguration configuration)
		{
			// A raw configuration holds bytes the reader could not decode. Those bytes are written
			// back as they are, with no serializer lookup.
			var rawConfiguration = configuration as NotificationChannelRawConfiguration;

			if (rawConfiguration != null)
			{
				stream.Write(rawConfiguration.Data);
				return;
			}

			INotificationChannelConfigurationSerializer serializer
				= NotificationChannelSerializationController.Instance.GetChannelConfigurationSerializer(channelType);

			if (serializer == null)
			{
				// Unlike the reader, which keeps unknown types raw, writing a non-raw
				// configuration whose type has no serializer fails.
				throw new SerializationException(string.Format("NotificationChannel writer for type {0} is not registered.", channelType));
			}

			ICustomWriter<INotificationChannelConfiguration> writer = serializer.GetWriter();

			if (writer == null)
			{
				throw new SerializationException(string.Format("NotificationChannel writer for type {0} is not registered.", channelType));
			}

			// The configuration is serialized separately and embedded as one byte array. This lets
			// a reader lacking the type's serializer still keep it raw.
			byte[] data = CustomSerializer.Instance.Serialize(writer, configuration).ToByteArray();

			stream.Write(data);
		}

		#endregion
	}
}
