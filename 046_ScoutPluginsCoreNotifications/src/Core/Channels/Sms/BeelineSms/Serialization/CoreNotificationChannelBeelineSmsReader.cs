/*
 * Reads SMS channel configurations and SMS message templates from a DeserializationStream, in the
 * order CoreNotificationChannelBeelineSmsWriter writes them. Each Read hands a callback to
 * ReadNullableClassWithVersion, and the callback picks a layout by the stored version byte.
 * Version 1 is the only layout for either type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.BeelineSms.Serialization
{
	public sealed class CoreNotificationChannelBeelineSmsReader :
		ICustomReader<INotificationChannelConfiguration>,
		ICustomReader<INotificationChannelMessageTemplate>
	{
		INotificationChannelConfiguration ICustomReader<INotificationChannelConfiguration>.Read(DeserializationStream stream)
		{
			// The null-conditional operator makes a null stream return null instead of throwing.
			return stream?.ReadNullableClassWithVersion(ReadBeelineSmsChannelConfiguration);
		}

		INotificationChannelMessageTemplate ICustomReader<INotificationChannelMessageTemplate>.Read(DeserializationStream stream)
		{
			return stream?.ReadNullableClassWithVersion(ReadBeelineSmsChannelMessageTemplate);
		}

		private BeelineSmsNotificationChannelConfiguration ReadBeelineSmsChannelConfiguration(DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 1:
					return ReadSmsChannelConfigurationV1(stream);
				default:
					// Any other byte raises SerializationException; the message names the type and
					// the version that was read, for example a stored 2 for a configuration.
					throw new SerializationException($"Неизвестная версия {nameof(BeelineSmsNotificationChannelConfiguration)} ({version})");
			}
		}

		/// <summary>
		/// Templates come back as the shared SmsNotificationMessageTemplate, so this reader also
		/// accepts templates written by the other SMS writer with the same version 1 layout.
		/// </summary>
		private SmsNotificationMessageTemplate ReadBeelineSmsChannelMessageTemplate(DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 1:
					return ReadSmsChannelMessageTemplateV1(stream);
				default:
					throw new SerializationException($"Неизвестная версия {nameof(SmsNotificationMessageTemplate)} ({version})");
			}
		}

		/// <summary>
		/// Reads user, password and sender name, then the property container, matching the writer's
		/// order field for field.
		/// </summary>
		private static BeelineSmsNotificationChannelConfiguration ReadSmsChannelConfigurationV1(DeserializationStream stream)
		{
			var user = stream.ReadString();
			var password = stream.ReadString();
			var senderName = stream.ReadString();
			var properties = ReadPropertyContainer(stream);

			return new BeelineSmsNotificationChannelConfiguration(user, password, senderName, properties);
		}

		private static SmsNotificationMessageTemplate ReadSmsChannelMessageTemplateV1(DeserializationStream stream)
		{
			return new SmsNotificationMessageTemplate(stream.ReadString());
		}

		private static PropertyContainer ReadPropertyContainer(DeserializationStream stream)
		{
			var length = stream.ReadLength();
			// A null length gives an empty dictionary. The loop then does not run, because i <
			// length is false when length is a null int?.
			var settings = length != null ? new Dictionary<string, string>(length.Value) : new Dictionary<string, string>(0);
			for (int i = 0; i < length; i++)
			{
				var keyValue = ReadStringPair(stream);
				// A pair whose name reads as null is skipped, since a Dictionary cannot hold a
				// null key. A repeated name keeps the value read last.
				if (keyValue.Key != null)
					settings[keyValue.Key] = keyValue.Value;
			}
			return new PropertyContainer(settings);
		}

		private static KeyValuePair<string, string> ReadStringPair(DeserializationStream stream)
		{
			var name = stream.ReadString();
			var value = stream.ReadString();

			return new KeyValuePair<string, string>(name, value);
		}
	}
}
