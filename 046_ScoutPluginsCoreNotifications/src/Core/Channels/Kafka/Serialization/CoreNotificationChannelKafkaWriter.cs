/*
 * Encodes Kafka channel configurations at version 2 and message templates at version 1, in the
 * layout CoreNotificationChannelKafkaReader reads. Both Write overloads cast the interface value
 * to its Kafka type and pass it to the nullable, versioned envelope writer.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;


namespace Scout.Plugins.Core.Notifications.Core.Channels.Kafka.Serialization
{
    public class CoreNotificationChannelKafkaWriter : 
        ICustomWriter<INotificationChannelConfiguration>,
        ICustomWriter<INotificationChannelMessageTemplate>
    {
        /// <summary>
        /// These versions must stay among those the reader handles: 1 and 2 for configurations, and
        /// 1 for templates.
        /// </summary>
        public const byte ConfigurationVersion = 2;
        public const byte MessageContentVersion = 1;

        /// <summary>
        /// The as cast yields null for any configuration that is not a
        /// KafkaNotificationChannelConfiguration.
        /// </summary>
        public void Write(SerializationStream stream, INotificationChannelConfiguration data) =>
            stream.WriteNullableClassWithVersion(data as KafkaNotificationChannelConfiguration,
                ConfigurationVersion, WriteChannelConfiguration);

        public void Write(SerializationStream stream, INotificationChannelMessageTemplate data) =>
            stream.WriteNullableClassWithVersion(data as KafkaNotificationMessageTemplate,
                MessageContentVersion, WriteScenarioChannelMessageContent);

        private static void WriteChannelConfiguration(SerializationStream stream, KafkaNotificationChannelConfiguration data)
        {
            stream.Write(data.TopicName);
            stream.Write(data.SendInterval);
            stream.Write(data.CustomType);
            WritePropertyContainer(stream, data.CustomSettings);
        }

        private static void WriteScenarioChannelMessageContent(SerializationStream stream,
            KafkaNotificationMessageTemplate settings)
        {
            // Title and Text are written into the slots the reader reads as subject and body.
            stream.Write(settings.Title);
            stream.Write(settings.Text);
        }

        private static void WritePropertyContainer(SerializationStream stream, PropertyContainer container)
        {
            if (container == null)
            {
                // A null container is written as a zero count, so it reads back as an empty
                // container, not as null.
                stream.WriteLength(0);
                return;
            }
            
            // For example, two entries are written as count 2, then key, value, key, value.
            stream.WriteLength(container.Count);
            foreach (var pair in container)
            {
                WriteStringPair(stream, pair);
            }
        }
        
        private static void WriteStringPair(SerializationStream stream, KeyValuePair<string, string> data)
        {
            stream.Write(data.Key);
            stream.Write(data.Value);
        }
    }
}
