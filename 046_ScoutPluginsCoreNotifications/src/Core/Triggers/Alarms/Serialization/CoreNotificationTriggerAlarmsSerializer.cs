/*
 * Pairs the alarm condition writer and reader into one serializer. Each instance creates a single
 * writer and reader in its field initializers and returns those same objects on every GetReader or
 * GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Alarms.Serialization
{
    public class CoreNotificationTriggerAlarmsSerializer
        : INotificationTriggerConditionSerializer
    {
        public ICustomReader<INotificationTriggerCondition> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<INotificationTriggerCondition> GetWriter()
        {
            return _writer;
        }

        private readonly CoreNotificationTriggerAlarmsWriter _writer = new CoreNotificationTriggerAlarmsWriter();
        private readonly CoreNotificationTriggerAlarmsReader _reader = new CoreNotificationTriggerAlarmsReader();
    }
}
