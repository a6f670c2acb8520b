/*
 * Exposes one reader and one writer, both created with the serializer, through explicit
 * implementations of the configuration and template serializer interfaces. Every GetReader call
 * returns the same reader instance, and every GetWriter call returns the same writer instance, for
 * the serializer's lifetime.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Msmq.Serialization
{
	public class CoreNotificationChannelMsmqSerializer :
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

		private readonly CoreNotificationChannelMsmqReader _reader = new CoreNotificationChannelMsmqReader();
		private readonly CoreNotificationChannelMsmqWriter _writer = new CoreNotificationChannelMsmqWriter();
	}
}
