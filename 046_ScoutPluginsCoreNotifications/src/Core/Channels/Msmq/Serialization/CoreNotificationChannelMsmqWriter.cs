/*
 * Serializes channel configurations and message templates into a SerializationStream, wrapping
 * each in WriteNullableClassWithVersion with a version byte that the reader switches on. Fields go
 * out in a fixed order that CoreNotificationChannelMsmqReader reads back field for field.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Msmq.Serialization
{
	public class CoreNotificationChannelMsmqWriter :
		ICustomWriter<INotificationChannelConfiguration>,
		ICustomWriter<INotificationChannelMessageTemplate>
	{
		/// <summary>
		/// Configurations are always written in the version 2 layout. Raising this number needs a
		/// matching case in the reader's version switch.
		/// </summary>
		public const byte ConfigurationVersion = 2;
		public const byte MessageContentVersion = 1;

		public void Write(SerializationStream stream, INotificationChannelConfiguration data)
		{
			// The as cast turns an argument of any other configuration type into null, which is
			// then passed on exactly like a null argument.
			var concreteData = data as MsmqNotificationChannelConfiguration;
			stream.WriteNullableClassWithVersion(concreteData, ConfigurationVersion, WriteChannelConfiguration);
		}

		public void Write(SerializationStream stream, INotificationChannelMessageTemplate data)
		{
			var concreteData = data as MsmqNotificationMessageTemplate;
			stream.WriteNullableClassWithVersion(concreteData, MessageContentVersion, WriteScenarioChannelMessageContent);
		}

		private static void WriteChannelConfiguration(SerializationStream stream, MsmqNotificationChannelConfiguration data)
		{
			// V1
			stream.Write(data.QueueHost);
			stream.Write(data.QueueName);
			stream.Write(data.SendInterval);

			// V2
			stream.Write(data.CustomType);
			WritePropertyContainer(stream, data.CustomSettings);
		}

		private static void WriteScenarioChannelMessageContent(SerializationStream stream, MsmqNotificationMessageTemplate settings)
		{
			// V1
			stream.Write(settings.Title);
			stream.Write(settings.Text);
		}

		private static void WritePropertyContainer(SerializationStream stream, PropertyContainer container)
		{
			// A null container is written as length 0, so it reads back as an empty container
			// rather than null.
			if (container == null) stream.WriteLength(0);
			else
			{
				stream.WriteLength(container.Count);
				foreach (var setting in container)
				{
					WriteStringPair(stream, setting);
				}
			}
		}

		private static void WriteStringPair(SerializationStream stream, KeyValuePair<string, string> data)
		{
			stream.Write(data.Key);
			stream.Write(data.Value);
		}
	}
}
