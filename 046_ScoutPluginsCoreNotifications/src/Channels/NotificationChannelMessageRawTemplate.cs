/*
 * Holds a message template's serialized bytes undecoded; the scenario reader uses it when no
 * template serializer is registered for the channel type.
 */
namespace Scout.Plugins.Core.Notifications.Channels
{
    public class NotificationChannelMessageRawTemplate : INotificationChannelMessageTemplate
    {
        public readonly byte[] Data;

        public NotificationChannelMessageRawTemplate(byte[] data)
        {
            Data = data;
        }
    }
}
