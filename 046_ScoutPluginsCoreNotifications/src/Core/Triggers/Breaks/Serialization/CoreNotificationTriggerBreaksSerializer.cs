/*
 * Pairs the break condition writer and reader into one serializer. Each instance creates a single
 * writer and reader in its field initializers and returns those same objects on every GetReader or
 * GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Breaks.Serialization
{
    public class CoreNotificationTriggerBreaksSerializer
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

        private readonly CoreNotificationTriggerBreaksWriter _writer = new CoreNotificationTriggerBreaksWriter();
        private readonly CoreNotificationTriggerBreaksReader _reader = new CoreNotificationTriggerBreaksReader();
    }
}
