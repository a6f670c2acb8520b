/*
 * Holds one Studio reader and one Studio writer for the lifetime of the serializer and returns
 * them from both the configuration and the message template getters. The getters are explicit
 * interface implementations, so callers must go through one of the two serializer interfaces, and
 * every call returns the same instance.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Studio.Serialization
{
	public sealed class CoreNotificationChannelStudioSerializer : INotificationChannelConfigurationSerializer,
		INotificationChannelMessageTemplateSerializer
	{
		private readonly CoreNotificationChannelStudioReader _reader = new CoreNotificationChannelStudioReader();
		private readonly CoreNotificationChannelStudioWriter _writer = new CoreNotificationChannelStudioWriter();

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
	}
}
