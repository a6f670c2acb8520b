/*
 * Writes Studio channel configurations and message templates, passing each to
 * WriteNullableClassWithVersion with its version byte. A configuration goes out as its property
 * container: a length, then key and value strings for each entry. A template goes out as title,
 * text, the colour's alpha, red, green and blue bytes, and the sound flag. The Studio reader must
 * read the fields in this same order.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Studio.Serialization
{
	public sealed class CoreNotificationChannelStudioWriter : ICustomWriter<INotificationChannelConfiguration>,
		ICustomWriter<INotificationChannelMessageTemplate>
	{
		public const byte ConfigurationVersion = 1;
		/// <summary>
		/// Version 2 appends PlaySound; the reader maps version 1 to PlaySound false.
		/// </summary>
		public const byte MessageContentVersion = 2;

		public void Write(SerializationStream stream, INotificationChannelConfiguration data)
		{
			var configuration = data as StudioNotificationChannelConfiguration;

			stream.WriteNullableClassWithVersion(configuration,
				ConfigurationVersion, WriteChannelConfiguration);
		}

		public void Write(SerializationStream stream, INotificationChannelMessageTemplate data)
		{
			var scenarioChannelContent = data as StudioNotificationMessageTemplate;

			stream.WriteNullableClassWithVersion(scenarioChannelContent,
				MessageContentVersion, WriteScenarioChannelMessageContent);
		}

		private static void WriteChannelConfiguration(SerializationStream stream, StudioNotificationChannelConfiguration data)
		{
			WritePropertyContainer(stream, data.Properties);
		}

		private static void WriteScenarioChannelMessageContent(SerializationStream stream, StudioNotificationMessageTemplate data)
		{
			stream.Write(data.Title);
			stream.Write(data.Text);
			stream.Write(data.Color.Alpha);
			stream.Write(data.Color.Red);
			stream.Write(data.Color.Green);
			stream.Write(data.Color.Blue);
			stream.Write(data.PlaySound);
		}

		private static void WritePropertyContainer(SerializationStream stream, PropertyContainer container)
		{
			if (container == null)
			{
				// A null container is written as length 0, so the reader rebuilds it as an empty
				// container.
				stream.WriteLength(0);
				return;
			}

			// The written count must equal the number of pairs the loop emits, because the reader
			// reads exactly that many.
			stream.WriteLength(container.Count);

			foreach (var pair in container)
			{
				WriteStringPair(stream, pair);
			}
		}

		private static void WriteStringPair(SerializationStream stream, KeyValuePair<string, string> data)
		{
			stream.Write(data.Key);
			stream.Write(data.Value);
		}
	}
}
