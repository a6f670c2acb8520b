/*
 * Encodes a notification scenario, meaning its virtual addressees and its channel messages, into
 * the binary stream inside a nullable frame stamped with Version. Each message writes its plain
 * fields, an optional addressee set and an optional template. A raw template is written directly;
 * any other template is serialized by a writer looked up per channel type in
 * NotificationChannelSerializationController. Null lists become empty arrays before writing.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios.Serialization
{
    public class NotificationScenarioWriter : ICustomWriter<NotificationScenarioDto>
    {
        public const int Version = 1;

        public void Write(SerializationStream stream, NotificationScenarioDto data)
        {
            stream.WriteNullableClassWithVersion(
                data,
                Version,
                WriteScenario);
        }

        /// <summary>
        /// Virtual addressees are written before messages, and a null list of either kind goes out
        /// as zero elements.
        /// </summary>
        private static void WriteScenario(SerializationStream stream, NotificationScenarioDto scenario)
        {
            stream.WriteNullableCollection(
                scenario.VirtualAdressees ?? new NotificationScenarioVirtualAddresseeDto[0],
                WriteVirtualAddressee);

            stream.WriteNullableCollection(
                scenario.Messages ?? new NotificationScenarioMessageDto[0],
                WriteScenarioMessage);
        }

        private static void WriteVirtualAddressee(SerializationStream stream, NotificationScenarioVirtualAddresseeDto virtualAddressee)
        {
            stream.Write(virtualAddressee.Name);
            stream.Write(virtualAddressee.Email);
            stream.Write(virtualAddressee.PhoneNumber);
        }

        /// <summary>
        /// ChannelType selects the serializer for the template. The template lambda captures it and
        /// the outer stream, because the delegate receives only the template itself.
        /// </summary>
        private static void WriteScenarioMessage(SerializationStream stream, NotificationScenarioMessageDto message)
        {
            stream.Write(message.ChannelId);
            stream.Write(message.ChannelType);
            stream.Write(message.Title);
            stream.WriteNullableClass(
                message.Addressees,
                WriteAddresseeSet);
            stream.WriteNullableClass(
                message.Template,
                settings => WriteScenarioMessageContent(
                    stream,
                    message.ChannelType,
                    settings));
            stream.Write(message.TimezoneOlsonId);
            stream.Write(message.Culture);
            stream.Write(message.UiCulture);
        }

        /// <summary>
        /// Writes four int lists in a fixed order: group ids, employee ids, account ids, then
        /// virtual addressee indexes. Each null list is written as empty.
        /// </summary>
        private static void WriteAddresseeSet(SerializationStream stream, NotificationScenarioAddresseeSetDto addresseeSet)
        {
            stream.WriteCollection(
                addresseeSet.AddresseeGroupIds ?? new int[0],
                stream.Write);

            stream.WriteCollection(
                addresseeSet.EmployeeIds ?? new int[0],
                stream.Write);

            stream.WriteCollection(
                addresseeSet.AccountIds ?? new int[0],
                stream.Write);

            stream.WriteCollection(
                addresseeSet.VirtualAddresseeIndexes ?? new int[0],
                stream.Write);
        }
        
        private static void WriteScenarioMessageContent(
            SerializationStream stream,
            Guid channelType,
            INotificationChannelMessageTemplate settings)
        {
            // A raw template already holds its encoded form, so its Data is written as-is, without
            // looking up a channel serializer.
            var raw = settings as NotificationChannelMessageRawTemplate;
            if (raw != null)
            {
                stream.Write(raw.Data);
                return;
            }

            // Any other template needs a serializer registered for the channel type. A missing
            // entry, or an entry without a writer, throws SerializationException with the same
            // message.
            var serializers = NotificationChannelSerializationController.Instance.GetScenarioChannelSettingsSerializer(channelType);
            if (serializers == null)
                throw new SerializationException(
                    $"Scenario channel settings writer for type {channelType} is not registered.");
            var writer = serializers.GetWriter();
            if (writer == null)
                throw new SerializationException(
                    $"Scenario channel settings writer for type {channelType} is not registered.");

            // The settings are serialized into a separate buffer and written as one byte array, so
            // the template's own layout stays inside that array.
            var data = CustomSerializer.Instance.Serialize(writer, settings);

            stream.Write(data.ToByteArray());
        }
    }
}
