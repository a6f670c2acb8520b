/*
 * Writes SMS channel configurations and SMS message templates to a SerializationStream, each as a
 * version 1 record through WriteNullableClassWithVersion. The field order here must match
 * CoreNotificationChannelBeelineSmsReader exactly.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.BeelineSms.Serialization
{
	internal sealed class CoreNotificationChannelBeelineSmsWriter :
		ICustomWriter<INotificationChannelConfiguration>,
		ICustomWriter<INotificationChannelMessageTemplate>
	{
		/// <summary>
		/// Both layouts are version 1, the only version the reader accepts, so raising either
		/// number needs a new case in the reader.
		/// </summary>
		public const byte ConfigurationVersion = 1;
		public const byte TemplateVersion = 1;

		public void Write(SerializationStream stream, INotificationChannelConfiguration data)
		{
			// When the stream is null, or the data is null or not this channel's configuration
			// type, the method writes nothing, not even a null marker.
			if (!(stream is null) && data is BeelineSmsNotificationChannelConfiguration configuration)
				stream.WriteNullableClassWithVersion(configuration, ConfigurationVersion, WriteBeelineSmsNotificationChannelConfiguration);
		}

		public void Write(SerializationStream stream, INotificationChannelMessageTemplate data)
		{
			if (!(stream is null) && data is SmsNotificationMessageTemplate template)
				stream.WriteNullableClassWithVersion(template, TemplateVersion, WriteBeelineSmsNotificationMessageTemplate);
		}

		private static void WriteBeelineSmsNotificationChannelConfiguration(SerializationStream stream, BeelineSmsNotificationChannelConfiguration configuration)
		{
			// User, password and sender name are written before the property container, the order
			// ReadSmsChannelConfigurationV1 reads them in.
			stream.Write(configuration.User);
			stream.Write(configuration.Password);
			stream.Write(configuration.SenderName);
			WritePropertyContainer(stream, configuration.Properties);
		}

		private static void WriteBeelineSmsNotificationMessageTemplate(SerializationStream stream, SmsNotificationMessageTemplate template)
		{
			stream.Write(template.Text);
		}

		private static void WritePropertyContainer(SerializationStream stream, PropertyContainer container)
		{
			// A null container is written as length 0 and reads back empty. Otherwise the count
			// comes before the pairs; for example, two settings give length 2, then key, value,
			// key, value.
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
