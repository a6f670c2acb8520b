/*
 * Rebuilds channel configurations and message templates from a DeserializationStream, reading
 * fields in the order CoreNotificationChannelMsmqWriter writes them. Each Read passes a callback
 * to ReadNullableClassWithVersion, which supplies the stored version byte. The callback switches
 * on that byte to pick a layout: configurations accept versions 1 and 2, templates accept version
 * 1, and any other byte raises SerializationException. Both Read methods are explicit interface
 * members, so callers reach them through the ICustomReader interfaces returned by
 * CoreNotificationChannelMsmqSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Msmq.Serialization
{
	public class CoreNotificationChannelMsmqReader :
		ICustomReader<INotificationChannelConfiguration>,
		ICustomReader<INotificationChannelMessageTemplate>
	{
		INotificationChannelConfiguration ICustomReader<INotificationChannelConfiguration>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadChannelConfiguration);
		}

		INotificationChannelMessageTemplate ICustomReader<INotificationChannelMessageTemplate>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadScenarioChannelMessageContent);
		}

		/// <summary>
		/// Version 2 is the layout the writer produces now. Version 1 data, which has no custom
		/// fields, still loads through the first case.
		/// </summary>
		private static MsmqNotificationChannelConfiguration ReadChannelConfiguration(DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 1: return ReadChannelConfigurationV1(stream);
				case 2: return ReadChannelConfigurationV2(stream);

				default: throw new SerializationException();
			}
		}

		private static MsmqNotificationMessageTemplate ReadScenarioChannelMessageContent(DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 1:
					{
						return ReadScenarioChannelSettingsV1(stream);
					}
				default:
					{
						throw new SerializationException();
					}
			}
		}

		/// <summary>
		/// The version 1 layout has only the host, the queue name and the interval. The missing
		/// custom type becomes null, and the settings become a new PropertyContainer built from
		/// null, so the field still holds a container object.
		/// </summary>
		private static MsmqNotificationChannelConfiguration ReadChannelConfigurationV1(DeserializationStream stream)
		{
			var queueHost = stream.ReadString();
			var queueName = stream.ReadString();
			var sendInterval = stream.ReadTimeSpan();

			return new MsmqNotificationChannelConfiguration(queueHost, queueName, sendInterval, null, new PropertyContainer(null));
		}

		/// <summary>
		/// Reads the same three leading fields as version 1, then the custom type and the settings,
		/// in exactly the order WriteChannelConfiguration writes them. Swapping any two reads would
		/// misalign every field after them.
		/// </summary>
		private static MsmqNotificationChannelConfiguration ReadChannelConfigurationV2(DeserializationStream stream)
		{
			var queueHost = stream.ReadString();
			var queueName = stream.ReadString();
			var sendInterval = stream.ReadTimeSpan();
			var customType = stream.ReadString();
			var customSettings = ReadPropertyContainer(stream);

			return new MsmqNotificationChannelConfiguration(queueHost, queueName, sendInterval, customType, customSettings);
		}

		private static MsmqNotificationMessageTemplate ReadScenarioChannelSettingsV1(DeserializationStream stream)
		{
			var title = stream.ReadString();
			var text = stream.ReadString();

			return new MsmqNotificationMessageTemplate(title, text);
		}

		private static PropertyContainer ReadPropertyContainer(DeserializationStream stream)
		{
			var length = stream.ReadLength();
			// A null length gives an empty dictionary. The loop below then runs zero times,
			// because comparing i with a null int? yields false.
			var customSettings = length != null ? new Dictionary<string, string>(length.Value) : new Dictionary<string, string>(0);

			for (int i = 0; i < length; i++)
			{
				var setting = ReadStringPair(stream);
				// The indexer overwrites, so a repeated name keeps its last value instead of
				// throwing; for example, pairs (a,1) then (a,2) leave a mapped to 2.
				customSettings[setting.Key] = setting.Value;
			}

			return new PropertyContainer(customSettings);
		}

		private static KeyValuePair<string, string> ReadStringPair(DeserializationStream stream)
		{
			var name = stream.ReadString();
			var value = stream.ReadString();

			return new KeyValuePair<string, string>(name, value);
		}
	}
}
