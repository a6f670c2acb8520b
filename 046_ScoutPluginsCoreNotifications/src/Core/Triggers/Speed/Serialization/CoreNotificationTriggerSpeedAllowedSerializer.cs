/*
 * Pairs the allowed-speed writer and reader behind INotificationTriggerConditionSerializer so that
 * both ends use one format. Each is created once per serializer, and every GetReader or GetWriter
 * call returns that same instance.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Speed.Serialization
{
    public class CoreNotificationTriggerSpeedAllowedSerializer : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerSpeedAllowedWriter _writer = new CoreNotificationTriggerSpeedAllowedWriter();
        private readonly CoreNotificationTriggerSpeedAllowedReader _reader = new CoreNotificationTriggerSpeedAllowedReader();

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
