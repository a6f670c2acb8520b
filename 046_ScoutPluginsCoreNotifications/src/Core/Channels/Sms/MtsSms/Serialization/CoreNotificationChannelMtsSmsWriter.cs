/*
 * Writes SMS channel configurations and SMS message templates to a SerializationStream as version
 * 1 records through WriteNullableClassWithVersion. The field order must match what
 * CoreNotificationChannelMtsSmsReader reads.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.MtsSms.Serialization
{
	public sealed class CoreNotificationChannelMtsSmsWriter :
		ICustomWriter<INotificationChannelConfiguration>,
		ICustomWriter<INotificationChannelMessageTemplate>
	{
		/// <summary>
		/// Both numbers are 1, the only version the reader's switches accept, so changing either
		/// needs a new case there.
		/// </summary>
		public const byte ConfigurationVersion = 1;
		public const byte TemplateVersion = 1;

		public void Write(SerializationStream stream, INotificationChannelConfiguration data)
		{
			// Nothing is written when the stream is null or when the data is null or another
			// configuration type, so no null marker reaches the stream either.
			if (!(stream is null) && data is MtsSmsNotificationChannelConfiguration configuration)
				stream.WriteNullableClassWithVersion(configuration, ConfigurationVersion, WriteMtsSmsNotificationChannelConfiguration);
		}

		public void Write(SerializationStream stream, INotificationChannelMessageTemplate data)
		{
			if (!(stream is null) && data is SmsNotificationMessageTemplate template)
				stream.WriteNullableClassWithVersion(template, TemplateVersion, WriteMtsSmsNotificationMessageTemplate);
		}

		private static void WriteMtsSmsNotificationChannelConfiguration(SerializationStream stream, MtsSmsNotificationChannelConfiguration configuration)
		{
			stream.Write(configuration.Login);
			stream.Write(configuration.Password);
			stream.Write(configuration.Naming);
			// The property container goes last, after login, password and naming, the same
			// position ReadSmsChannelConfigurationV1 expects it in.
			WritePropertyContainer(stream, configuration.Properties);
		}

		private static void WriteMtsSmsNotificationMessageTemplate(SerializationStream stream, SmsNotificationMessageTemplate template)
		{
			stream.Write(template.Text);
		}

		private static void WritePropertyContainer(SerializationStream stream, PropertyContainer container)
		{
			// A null container is stored as length 0 and so reads back empty. Otherwise the count
			// precedes the pairs; for example, three settings write 3, then three key and value
			// pairs.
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
