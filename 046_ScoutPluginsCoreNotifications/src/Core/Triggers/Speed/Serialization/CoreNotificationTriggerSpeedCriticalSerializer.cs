/*
 * Bundles the critical-speed writer and reader so callers get a matching pair through
 * INotificationTriggerConditionSerializer. Both are built once with the serializer and returned as
 * the same instances on every call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Speed.Serialization
{
    public class CoreNotificationTriggerSpeedCriticalSerializer : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerSpeedCriticalWriter _writer = new CoreNotificationTriggerSpeedCriticalWriter();
        private readonly CoreNotificationTriggerSpeedCriticalReader _reader = new CoreNotificationTriggerSpeedCriticalReader();

        public ICustomReader<INotificationTriggerCondition> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<INotificationTriggerCondition> GetWriter()
        {
            return _writer;
        }
    }
}
