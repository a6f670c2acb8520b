/*
 * Decodes a versioned scenario into NotificationScenarioDto. Read unwraps the nullable, versioned
 * envelope and passes the version byte to ReadScenario, which accepts only version 1. The body
 * holds the virtual addressee collection followed by the message collection. Each message's
 * channel type selects, through NotificationChannelSerializationController, the serializer that
 * decodes its template blob. The order of reads in each method is the wire layout, so reordering
 * them misreads existing data.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;


namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios.Serialization
{
    public class NotificationScenarioReader : ICustomReader<NotificationScenarioDto>
    {
        public NotificationScenarioDto Read(DeserializationStream stream) =>
            stream.ReadNullableClassWithVersion(ReadScenario);
        
        private static NotificationScenarioDto ReadScenario(DeserializationStream stream, byte version)
        {
            // Any other version byte, for example 2, ends in SerializationException rather than a
            // partial result.
            if (version == 1)
            {
                return ReadScenarioV1(stream);
            }

            throw new SerializationException();
        }

        private static NotificationScenarioDto ReadScenarioV1(DeserializationStream stream)
        {
            // Virtual addressees come first on the wire even though the constructor takes messages
            // first, so they are read into a local before the messages.
            var virtualAddressees = stream.ReadNullableCollection(ReadVirtualAddresssee);

            return new NotificationScenarioDto(
                stream.ReadNullableCollection(ReadScenarioMessage),
                virtualAddressees);
        }

        private static NotificationScenarioVirtualAddresseeDto ReadVirtualAddresssee(DeserializationStream stream) => 
            new NotificationScenarioVirtualAddresseeDto(stream.ReadString(), stream.ReadString(), stream.ReadString());

        private static NotificationScenarioMessageDto ReadScenarioMessage(DeserializationStream stream)
        {
            var channelId = stream.ReadInt32();
            var channelType = stream.ReadGuid();
            var title = stream.ReadString();
            // Addressees precede the template in the stream, which differs from the constructor's
            // argument order.
            var addressees = stream.ReadNullableClass(ReadAddresseeSet);
            // The template decoder needs channelType, so the Guid has to be read earlier in this
            // method.
            var template = stream.ReadNullableClass(() => ReadScenarioMessageContent(stream, channelType));
            var timezoneOlsonId = stream.ReadString();
            var culture = stream.ReadString();
            var uiCulture = stream.ReadString();

            return new NotificationScenarioMessageDto(channelId, channelType, title, template, 
                addressees, timezoneOlsonId, culture, uiCulture);
        }

        private static NotificationScenarioAddresseeSetDto ReadAddresseeSet(DeserializationStream stream) => 
            new NotificationScenarioAddresseeSetDto(
                addresseeGroupIds: stream.ReadCollection(stream.ReadInt32),
                employeeIds: stream.ReadCollection(stream.ReadInt32),
                accountIds: stream.ReadCollection(stream.ReadInt32),
                virtualAddresseeIndexes: stream.ReadCollection(stream.ReadInt32));
        
        /// <summary>
        /// Reads a message template: a length-prefixed blob, decoded by the serializer for the
        /// channel type when one is registered.
        /// </summary>
        private static INotificationChannelMessageTemplate ReadScenarioMessageContent(DeserializationStream stream, Guid channelType)
        {
            // The blob is read before the serializer lookup, so the stream moves past it even when
            // the bytes are kept raw.
            var settings = stream.ReadByteArray();
            var serializer = NotificationChannelSerializationController.Instance.GetScenarioChannelSettingsSerializer(channelType);
            if (serializer == null)
            {
                // When no serializer is registered for the channel type, the bytes are kept
                // undecoded so the scenario still loads.
                return new NotificationChannelMessageRawTemplate(settings);
            }

            var customReader = serializer.GetReader();
            // A serializer that is registered but returns no reader is treated as an error, not as
            // a raw fallback.
            if (customReader == null)
            {
                throw new SerializationException(
                    $"Notification trigger reader for type {channelType} is not registered.");
            }

            // The blob is decoded on its own by the channel's reader, separately from the outer
            // stream.
            return CustomSerializer.Instance.Deserialize<INotificationChannelMessageTemplate>(customReader, settings);
        }
    }
}
