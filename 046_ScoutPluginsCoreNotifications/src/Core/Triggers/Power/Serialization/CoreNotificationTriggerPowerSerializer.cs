/*
 * Exposes the power writer and reader as one INotificationTriggerConditionSerializer. It builds
 * each once per serializer and returns the same instances on every GetReader or GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Power.Serialization
{
    public class CoreNotificationTriggerPowerSerializer : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerPowerWriter _writer = new CoreNotificationTriggerPowerWriter();
        private readonly CoreNotificationTriggerPowerReader _reader = new CoreNotificationTriggerPowerReader();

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
