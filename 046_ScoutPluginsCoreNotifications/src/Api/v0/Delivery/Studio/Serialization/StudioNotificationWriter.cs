/*
 * Encodes the four studio notification messages into a SerializationStream;
 * HttpStudioNotificationRepository registers one instance of this class with its proxy for all
 * four types. Each public Write wraps the body in WriteNullableClass and then writes the fields by
 * position. StudioNotificationReader reads the same fields in the same order, so any change here
 * must be made there too.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio.Serialization
{
	/// <summary>
	/// Writer of studio notification response.
	/// </summary>
	public sealed class StudioNotificationWriter : ICustomWriter<StudioNotificationRequest>, ICustomWriter<StudioNotificationResponse>, ICustomWriter<StudioNotificationJournalRequest>, ICustomWriter<StudioNotificationJournalResponse>
	{
		/// <summary>
		/// The public Write overloads implicitly implement each ICustomWriter interface, chosen by
		/// the type of the data argument.
		/// </summary>
		public void Write(SerializationStream stream, StudioNotificationResponse data)
		{
			stream.WriteNullableClass(data, WriteStudioNotificationResponse);
		}

		private void WriteStudioNotificationResponse(SerializationStream stream, StudioNotificationResponse data)
		{
			// Notifications is null in responses built with the error-only constructor, so the
			// list is written as a nullable collection.
			stream.WriteNullableCollection(data.Notifications, WriteStudioNotificationItem);
			// The error is written as a nullable single byte through WriteNotificationError.
			stream.WriteNullable(data.Error, WriteNotificationError);
			stream.Write(data.ErrorText);
		}

		private static void WriteStudioNotificationItem(SerializationStream stream, StudioNotificationItem data)
		{
			stream.Write(data.ReceiveTimeUtc);
			stream.Write(data.EventBegin);
			stream.Write(data.EventEnd);
			stream.Write(data.TriggerType);
			stream.Write(data.Title);
			stream.Write(data.Text);
			// The colour is written inline with no null marker, as four bytes that the reader
			// always consumes.
			WriteNotificationColor(stream, data.Color);
			stream.WriteNullableClass(data.Properties, WritePropertyContainer);
		}

		private static void WriteNotificationColor(SerializationStream stream, StudioNotificationColor data)
		{
			stream.Write(data.Alpha);
			stream.Write(data.Red);
			stream.Write(data.Green);
			stream.Write(data.Blue);
		}

		private static void WritePropertyContainer(SerializationStream stream, PropertyContainer data)
		{
			// A null container is written as length zero, which the reader turns into an empty
			// container.
			if (data == null) { stream.WriteLength(0); return; }

			// The count must equal the number of pairs enumerated below, because the reader reads
			// exactly that many pairs.
			stream.WriteLength(data.Count);
			foreach (var entry in data)
			{
				WriteStringKeyStringValuePair(stream, entry);
			}
		}

		private static void WriteStringKeyStringValuePair(SerializationStream stream, KeyValuePair<String, String> data)
		{
			stream.Write(data.Key);
			stream.Write(data.Value);
		}


		public void Write(SerializationStream stream, StudioNotificationRequest data)
		{
			stream.WriteNullableClass(data, WriteStudioNotificationRequest);
		}

		private static void WriteStudioNotificationRequest(SerializationStream stream, StudioNotificationRequest data)
		{
			// The stream.Write method group picks the DateTime overload for the nullable's value.
			stream.WriteNullable(data.LastNotificationTimeUtc, stream.Write);
		}

		private static void WriteNotificationError(SerializationStream stream, StudioNotificationError data)
		{
			stream.Write((byte)data);
		}


		public void Write(SerializationStream stream, StudioNotificationJournalRequest data)
		{
			stream.WriteNullableClass(data, WriteStudioNotificationJournalRequest);
		}

		private static void WriteStudioNotificationJournalRequest(SerializationStream stream, StudioNotificationJournalRequest data)
		{
			// The order is chunk size, begin, end, then nullable unit ID, the same order
			// ReadStudioNotificationJournalRequest reads.
			stream.Write(data.ChunkSize);
			stream.Write(data.Begin);
			stream.Write(data.End);
			stream.WriteNullable(data.UnitId, stream.Write);
		}

		public void Write(SerializationStream stream, StudioNotificationJournalResponse data)
		{
			stream.WriteNullableClass(data, WriteStudioNotificationJournalResponse);
		}

		private void WriteStudioNotificationJournalResponse(SerializationStream stream, StudioNotificationJournalResponse data)
		{
			stream.WriteNullableCollection(data.Entries, WriteStudioNotificationJournalEntry);
			stream.WriteNullable(data.Error, WriteNotificationError);
			stream.Write(data.ErrorText);
			// The offset is written last and is nullable; it is null in responses built with the
			// error-only constructor.
			stream.WriteNullable(data.LocalTimeOffset, stream.Write);
		}

		private static void WriteStudioNotificationJournalEntry(SerializationStream stream, StudioNotificationJournalEntry data)
		{
			stream.Write(data.UnitId);
			stream.Write(data.TriggerId);
			stream.Write(data.EventEnd);
			// The byte array is written as-is and is read back by ReadByteArray.
			stream.Write(data.Data);
		}
	}
}
