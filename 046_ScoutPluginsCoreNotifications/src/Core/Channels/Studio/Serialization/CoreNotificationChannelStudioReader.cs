/*
 * Reads Studio channel configurations and Studio message templates from a deserialization stream,
 * mirroring the Studio writer. ReadNullableClassWithVersion passes the stored version byte to a
 * dispatcher, which calls the matching field reader or throws SerializationException. A
 * configuration is a string-to-string property container, read as a length followed by key and
 * value pairs. A template is title, text and four colour bytes, with a sound flag added from
 * version 2.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Studio.Serialization
{
	public sealed class CoreNotificationChannelStudioReader : ICustomReader<INotificationChannelConfiguration>,
		ICustomReader<INotificationChannelMessageTemplate>
	{
		INotificationChannelConfiguration ICustomReader<INotificationChannelConfiguration>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion<StudioNotificationChannelConfiguration>(ReadChannelConfiguration);
		}

		INotificationChannelMessageTemplate ICustomReader<INotificationChannelMessageTemplate>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion<StudioNotificationMessageTemplate>(ReadScenarioChannelMessageContent);
		}

		private static StudioNotificationChannelConfiguration ReadChannelConfiguration(DeserializationStream stream, byte version)
		{
			// The comparison uses the writer's constant, so raising ConfigurationVersion there
			// also needs a matching branch here.
			if (version == CoreNotificationChannelStudioWriter.ConfigurationVersion)
			{
				return ReadChannelConfigurationV1(stream);
			}

			throw new SerializationException(string.Format("Неизвестная версия StudioNotificationChannelConfiguration ({0})", version));
		}

		private static StudioNotificationMessageTemplate ReadScenarioChannelMessageContent(DeserializationStream stream, byte version)
		{
			// Version 1 is a literal, distinct from MessageContentVersion (2); its layout has no
			// sound flag, which then becomes false.
			if (version == 1)
			{
				return ReadScenarioChannelSettingsV1(stream);
			}

			if (version == CoreNotificationChannelStudioWriter.MessageContentVersion)
			{
				return ReadScenarioChannelSettingsV2(stream);
			}

			throw new SerializationException(string.Format("Неизвестная версия StudioNotificationMessageContent ({0})", version));
		}

		private static StudioNotificationChannelConfiguration ReadChannelConfigurationV1(DeserializationStream stream)
		{
			return new StudioNotificationChannelConfiguration(ReadCustomFields(stream));
		}

		private static StudioNotificationMessageTemplate ReadScenarioChannelSettingsV1(DeserializationStream stream)
		{
			var title = stream.ReadString();
			var text = stream.ReadString();
			// Bytes are read in alpha, red, green, blue order, as the writer emits them. C#
			// evaluates arguments left to right, so this inline form keeps that order.
			var color = new StudioNotificationColor(stream.ReadByte(), stream.ReadByte(), stream.ReadByte(), stream.ReadByte());

			return new StudioNotificationMessageTemplate(title, text, color, false);
		}

		private static StudioNotificationMessageTemplate ReadScenarioChannelSettingsV2(DeserializationStream stream)
		{
			var title = stream.ReadString();
			var text = stream.ReadString();
			var color = new StudioNotificationColor(stream.ReadByte(), stream.ReadByte(), stream.ReadByte(), stream.ReadByte());
			var playSound = stream.ReadBoolean();

			return new StudioNotificationMessageTemplate(title, text, color, playSound);
		}

		private static PropertyContainer ReadCustomFields(DeserializationStream stream)
		{
			// A null length yields an empty container, the same result as a stored length of 0. A
			// null container written by the writer therefore reads back as an empty container, not
			// null.
			var nullableCount = stream.ReadLength();

			Dictionary<string, string> customFields;

			if (nullableCount != null)
			{
				var count = nullableCount.Value;

				customFields = new Dictionary<string, string>(count);

				for (var i = 0; i < count; i++)
				{
					var pair = ReadStringPair(stream);
					// The indexer overwrites, so a repeated key keeps its last value instead of
					// throwing.
					customFields[pair.Key] = pair.Value;
				}
			}
			else
			{
				customFields = new Dictionary<string, string>(0);
			}

			return new PropertyContainer(customFields);
		}

		private static KeyValuePair<string, string> ReadStringPair(DeserializationStream stream)
		{
			var key = stream.ReadString();
			var value = stream.ReadString();
			return new KeyValuePair<string, string>(key, value);
		}
	}
}
