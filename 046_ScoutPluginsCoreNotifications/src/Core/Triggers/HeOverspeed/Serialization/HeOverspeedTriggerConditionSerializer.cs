/*
 * Pairs the HeOverspeed condition writer and reader. Each is created once per serializer and
 * returned as the same instance from every GetWriter and GetReader call, so all callers of one
 * serializer share them.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.HeOverspeed.Serialization
{
    public class HeOverspeedTriggerConditionSerializer : INotificationTriggerConditionSerializer
    {
        private readonly HeOverspeedTriggerConditionWriter _writer = new HeOverspeedTriggerConditionWriter();
        private readonly HeOverspeedTriggerConditionReader _reader = new HeOverspeedTriggerConditionReader();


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
