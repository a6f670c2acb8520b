/*
 * Reads email channel configurations and email message templates from a deserialization stream, as
 * the inverse of the email writer. Each explicit Read hands ReadNullableClassWithVersion a
 * callback that receives the stored version byte and picks the matching field reader. An unknown
 * version throws SerializationException. Fields must be read in exactly the order the writer wrote
 * them, because the stream carries no field names.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Email.Serialization
{
	public class CoreNotificationChannelEmailReader : ICustomReader<INotificationChannelConfiguration>,
		ICustomReader<INotificationChannelMessageTemplate>
	{
		INotificationChannelConfiguration
			ICustomReader<INotificationChannelConfiguration>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion<EmailNotificationChannelConfiguration>(ReadChannelConfiguration);
		}

		INotificationChannelMessageTemplate ICustomReader<INotificationChannelMessageTemplate>.Read(
			DeserializationStream stream)
		{
			return
				stream.ReadNullableClassWithVersion<EmailNotificationMessageTemplate>(ReadScenarioChannelMessageContent);
		}

		private static EmailNotificationChannelConfiguration ReadChannelConfiguration(DeserializationStream stream,
			byte version)
		{
			// Only version 1 exists for configurations, matching the writer's
			// ConfigurationVersion; any other byte throws instead of being parsed.
			switch (version)
			{
				case 1:
					{
						return ReadChannelConfigurationV1(stream);
					}
				default:
					{
						throw new SerializationException();
					}
			}
		}

		private static EmailNotificationMessageTemplate ReadScenarioChannelMessageContent(
			DeserializationStream stream, byte version)
		{
			// Version 2 is what the writer produces; version 1 data, which lacks the HTML flag, is
			// still accepted.
			switch (version)
			{
				case 1:
					{
						return ReadScenarioChannelSettingsV1(stream);
					}
				case 2:
					{
						return ReadScenarioChannelSettingsV2(stream);
					}
				default:
					{
						throw new SerializationException();
					}
			}
		}

		private static EmailNotificationChannelConfiguration ReadChannelConfigurationV1(
			DeserializationStream stream)
		{
			var useSsl = stream.ReadBoolean();
			var host = stream.ReadString();
			var port = stream.ReadInt32();
			var senderName = stream.ReadString();
			var useAuthorizaiton = stream.ReadBoolean();
			var login = stream.ReadString();
			var password = stream.ReadString();
			TimeSpan timeout = stream.ReadTimeSpan();
			TimeSpan sendInterval = stream.ReadTimeSpan();

			return new EmailNotificationChannelConfiguration(useSsl, host, port, senderName,
				useAuthorizaiton, login, password, timeout, sendInterval);
		}

		private static EmailNotificationMessageTemplate ReadScenarioChannelSettingsV1(DeserializationStream stream)
		{
			var subject = stream.ReadString();
			var body = stream.ReadString();

			// Version 1 carried no HTML flag, so the text is treated as plain with false.
			return new EmailNotificationMessageTemplate(subject, body, false);
		}

		private static EmailNotificationMessageTemplate ReadScenarioChannelSettingsV2(
			DeserializationStream stream)
		{
			var subject = stream.ReadString();
			var body = stream.ReadString();
			// The HTML flag follows the body and is the one field version 2 adds over version 1.
			var isHtml = stream.ReadBoolean();

			return new EmailNotificationMessageTemplate(subject, body, isHtml);
		}
	}
}
