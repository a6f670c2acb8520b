/*
 * Supplies the reader and writer pair that serializes trigger conditions through their interface
 * type.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Notifications.Triggers
{
    public interface INotificationTriggerConditionSerializer
    {
        ICustomReader<INotificationTriggerCondition> GetReader();

        ICustomWriter<INotificationTriggerCondition> GetWriter();
    }
}
