/*
 * Rebuilds SMS channel configurations and SMS message templates from a DeserializationStream, in
 * the order CoreNotificationChannelMtsSmsWriter writes them. Each Read passes a callback to
 * ReadNullableClassWithVersion, and the callback chooses a layout from the stored version byte.
 * Only version 1 is known for either type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.MtsSms.Serialization
{
	public sealed class CoreNotificationChannelMtsSmsReader :
		ICustomReader<INotificationChannelConfiguration>,
		ICustomReader<INotificationChannelMessageTemplate>
	{
		INotificationChannelConfiguration ICustomReader<INotificationChannelConfiguration>.Read(DeserializationStream stream)
		{
			// A null stream yields null through the null-conditional operator instead of an
			// exception.
			return stream?.ReadNullableClassWithVersion(ReadSmsChannelConfiguration);
		}

		INotificationChannelMessageTemplate ICustomReader<INotificationChannelMessageTemplate>.Read(DeserializationStream stream)
		{
			return stream?.ReadNullableClassWithVersion(ReadSmsChannelMessageTemplate);
		}

		private MtsSmsNotificationChannelConfiguration ReadSmsChannelConfiguration(DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 1:
					return ReadSmsChannelConfigurationV1(stream);
				default:
					// Any unknown version raises SerializationException whose message carries the
					// type name and the byte that was read.
					throw new SerializationException($"Неизвестная версия {nameof(MtsSmsNotificationChannelConfiguration)} ({version})");
			}
		}

		/// <summary>
		/// The result is the shared SmsNotificationMessageTemplate, whose whole version 1 layout is
		/// a single text string.
		/// </summary>
		private SmsNotificationMessageTemplate ReadSmsChannelMessageTemplate(DeserializationStream stream, byte version)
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
		/// Reads login, password and naming, then the property container, mirroring
		/// WriteMtsSmsNotificationChannelConfiguration field for field.
		/// </summary>
		private static MtsSmsNotificationChannelConfiguration ReadSmsChannelConfigurationV1(DeserializationStream stream)
		{
			var login = stream.ReadString();
			var password = stream.ReadString();
			var naming = stream.ReadString();
			var properties = ReadPropertyContainer(stream);

			return new MtsSmsNotificationChannelConfiguration(login, password, naming, properties);
		}

		private static SmsNotificationMessageTemplate ReadSmsChannelMessageTemplateV1(DeserializationStream stream)
		{
			return new SmsNotificationMessageTemplate(stream.ReadString());
		}

		private static PropertyContainer ReadPropertyContainer(DeserializationStream stream)
		{
			var length = stream.ReadLength();
			// A null length gives an empty dictionary, and the loop is skipped because i < length
			// is false for a null int?.
			var settings = length != null ? new Dictionary<string, string>(length.Value) : new Dictionary<string, string>(0);
			for (int i = 0; i < length; i++)
			{
				var keyValue = ReadStringPair(stream);
				// Pairs with a null name are dropped, because a Dictionary rejects null keys. A
				// duplicate name ends up holding the value read last.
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
