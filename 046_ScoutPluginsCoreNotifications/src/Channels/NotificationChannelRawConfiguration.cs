/*
 * Holds a channel configuration as undecoded bytes, set once in the constructor.
 */
namespace Scout.Plugins.Core.Notifications.Channels
{
    public class NotificationChannelRawConfiguration : INotificationChannelConfiguration
    {
        public byte[] Data { get; private set; }

        public NotificationChannelRawConfiguration(byte[] data)
        {
            Data = data;
        }
    }
}
