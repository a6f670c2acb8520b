/*
 * Returns one shared reader and one shared writer, both created with the serializer, through
 * explicit implementations of the configuration and template serializer interfaces. The same two
 * instances serve both interfaces on every call, so their stream layouts stay paired.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.MtsSms.Serialization
{
	public sealed class CoreNotificationChannelMtsSmsSerializer :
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

		private readonly CoreNotificationChannelMtsSmsReader _reader = new CoreNotificationChannelMtsSmsReader();
		private readonly CoreNotificationChannelMtsSmsWriter _writer = new CoreNotificationChannelMtsSmsWriter();
	}
}
