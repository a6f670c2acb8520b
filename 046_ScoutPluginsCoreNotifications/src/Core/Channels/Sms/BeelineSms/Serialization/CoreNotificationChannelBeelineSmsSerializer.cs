/*
 * Hands out one reader and one writer, both created with the serializer, through explicit
 * implementations of the configuration and template serializer interfaces. The writer type is
 * internal, so outside code reaches it only as the ICustomWriter returned here.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.BeelineSms.Serialization
{
	public sealed class CoreNotificationChannelBeelineSmsSerializer :
		INotificationChannelConfigurationSerializer,
		INotificationChannelMessageTemplateSerializer
	{
		ICustomReader<INotificationChannelConfiguration> INotificationChannelConfigurationSerializer.GetReader()
		{
			return _reader;
		}

		ICustomWriter<INotificationChannelConfiguration> INotificationChannelConfigurationSerializer.GetWriter()
		{
			return _writer;
		}

		ICustomReader<INotificationChannelMessageTemplate> INotificationChannelMessageTemplateSerializer.GetReader()
		{
			return _reader;
		}

		ICustomWriter<INotificationChannelMessageTemplate> INotificationChannelMessageTemplateSerializer.GetWriter()
		{
			return _writer;
		}

		private readonly CoreNotificationChannelBeelineSmsReader _reader = new CoreNotificationChannelBeelineSmsReader();
		private readonly CoreNotificationChannelBeelineSmsWriter _writer = new CoreNotificationChannelBeelineSmsWriter();
	}
}
