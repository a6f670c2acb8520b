/*
 * Supplies the reader and writer pair that serializes notification channel message templates
 * through their interface type.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Notifications.Channels
{
    public interface INotificationChannelMessageTemplateSerializer
    {
        ICustomReader<INotificationChannelMessageTemplate> GetReader();
        ICustomWriter<INotificationChannelMessageTemplate> GetWriter();
    }
}
