/*
 * Pairs one email reader and one email writer, created once per serializer, and hands them out for
 * both channel configurations and message templates. The four getters are explicit interface
 * implementations, so they are reachable only through INotificationChannelConfigurationSerializer
 * or INotificationChannelMessageTemplateSerializer, and every call returns the same shared
 * instance.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Email.Serialization
{
	public class CoreNotificationChannelEmailSerializer : INotificationChannelConfigurationSerializer,
		INotificationChannelMessageTemplateSerializer
	{
		private readonly CoreNotificationChannelEmailReader _reader =
			new CoreNotificationChannelEmailReader();

		private readonly CoreNotificationChannelEmailWriter _writer =
			new CoreNotificationChannelEmailWriter();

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
