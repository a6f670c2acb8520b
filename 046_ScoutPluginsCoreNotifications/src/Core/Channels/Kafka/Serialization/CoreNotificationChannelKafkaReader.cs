/*
 * Decodes Kafka channel settings for both registries: one class acts as the configuration reader
 * and the template reader, and each unwraps a nullable, versioned envelope. Configurations accept
 * versions 1 and 2, where version 2 adds a custom type string and a string-to-string settings map
 * after the topic name and send interval. Templates accept only version 1, a subject followed by a
 * body. Each read mirrors CoreNotificationChannelKafkaWriter field for field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;


namespace Scout.Plugins.Core.Notifications.Core.Channels.Kafka.Serialization
{
    public class CoreNotificationChannelKafkaReader : 
        ICustomReader<INotificationChannelConfiguration>,
        ICustomReader<INotificationChannelMessageTemplate>
    {
        /// <summary>
        /// Explicit interface implementations let one reader serve both ICustomReader types, and
        /// the type the caller asks for selects which one runs.
        /// </summary>
        INotificationChannelConfiguration ICustomReader<INotificationChannelConfiguration>.Read(DeserializationStream stream) => 
            stream.ReadNullableClassWithVersion(ReadChannelConfiguration);
        
        INotificationChannelMessageTemplate ICustomReader<INotificationChannelMessageTemplate>.Read(DeserializationStream stream) =>
            stream.ReadNullableClassWithVersion(ReadScenarioChannelMessageContent);

        private static KafkaNotificationChannelConfiguration ReadChannelConfiguration(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadChannelConfigurationV1(stream);
            }

            if (version == 2)
            {
                return ReadChannelConfigurationV2(stream);
            }

            // Any other version byte, such as 3, throws SerializationException.
            throw new SerializationException();
        }

        private static KafkaNotificationMessageTemplate ReadScenarioChannelMessageContent(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadScenarioChannelSettingsV1(stream);
            }
            
            throw new SerializationException();
        }

        private static KafkaNotificationChannelConfiguration ReadChannelConfigurationV1(DeserializationStream stream)
        {
            string topicName = stream.ReadString();
            TimeSpan sendInterval = stream.ReadTimeSpan();

            // Version 1 data has no custom type or settings, so the custom type comes back as null
            // and the settings as a PropertyContainer built from null.
            return new KafkaNotificationChannelConfiguration(topicName, sendInterval, null,
                new PropertyContainer(null));
        }

        private static KafkaNotificationChannelConfiguration ReadChannelConfigurationV2(DeserializationStream stream)
        {
            string topicName = stream.ReadString();
            TimeSpan sendInterval = stream.ReadTimeSpan();
            string customType = stream.ReadString();
            PropertyContainer settings = ReadPropertyContainer(stream);

            return new KafkaNotificationChannelConfiguration(topicName, sendInterval, customType, settings);
        }

        private static KafkaNotificationMessageTemplate ReadScenarioChannelSettingsV1(DeserializationStream stream)
        {
            string subject = stream.ReadString();
            string body = stream.ReadString();

            return new KafkaNotificationMessageTemplate(subject, body);
        }

        private static PropertyContainer ReadPropertyContainer(DeserializationStream stream)
        {
            // A null length gives an empty map, the same result as the zero length the writer
            // stores for a null container.
            int? settingsDictionaryCount = stream.ReadLength();

            var settingsDictionary = settingsDictionaryCount == null
                ? new Dictionary<string, string>(0)
                : new Dictionary<string, string>(settingsDictionaryCount.Value);

            if (settingsDictionaryCount != null)
            {
                for (int i = 0; i < settingsDictionaryCount.Value; i++)
                {
                    var pair = ReadStringPair(stream);
                    // The indexer keeps the last value when a key repeats, so pairs a=1 then a=2
                    // give a=2 instead of throwing as Add would.
                    settingsDictionary[pair.Key] = pair.Value;
                }
            }

            return new PropertyContainer(settingsDictionary);
        }

        /// <summary>
        /// C# evaluates constructor arguments left to right, so the key is always read before the
        /// value.
        /// </summary>
        private static KeyValuePair<string, string> ReadStringPair(DeserializationStream stream) => 
            new KeyValuePair<string, string>(stream.ReadString(), stream.ReadString());
    }
}
