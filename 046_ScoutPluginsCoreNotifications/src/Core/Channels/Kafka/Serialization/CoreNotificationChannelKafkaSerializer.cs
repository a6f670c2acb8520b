/*
 * Exposes one Kafka reader and one Kafka writer through both serializer interfaces, so the same
 * object can be registered in NotificationChannelSerializationController as a configuration
 * serializer and as a template serializer. The explicit implementations return the shared
 * instances rather than creating new ones on each call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;


namespace Scout.Plugins.Core.Notifications.Core.Channels.Kafka.Serialization
{
    public class CoreNotificationChannelKafkaSerializer : 
        INotificationChannelConfigurationSerializer,
        INotificationChannelMessageTemplateSerializer
    {
        private readonly CoreNotificationChannelKafkaReader _reader = new CoreNotificationChannelKafkaReader();
        private readonly CoreNotificationChannelKafkaWriter _writer = new CoreNotificationChannelKafkaWriter();

        ICustomReader<INotificationChannelConfiguration> INotificationChannelConfigurationSerializer.GetReader() => 
            _reader;

        ICustomWriter<INotificationChannelConfiguration> INotificationChannelConfigurationSerializer.GetWriter() =>
            _writer;

        ICustomReader<INotificationChannelMessageTemplate> INotificationChannelMessageTemplateSerializer.GetReader() =>
            _reader;

        ICustomWriter<INotificationChannelMessageTemplate> INotificationChannelMessageTemplateSerializer.GetWriter() =>
            _writer;
    }
}
