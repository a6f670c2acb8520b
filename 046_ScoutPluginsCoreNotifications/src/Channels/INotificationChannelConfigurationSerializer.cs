/*
 * Supplies the reader and writer pair that serializes notification channel configurations through
 * their interface type.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Notifications.Channels
{
    public interface INotificationChannelConfigurationSerializer
    {
        ICustomReader<INotificationChannelConfiguration> GetReader();
        ICustomWriter<INotificationChannelConfiguration> GetWriter();
    }
}
