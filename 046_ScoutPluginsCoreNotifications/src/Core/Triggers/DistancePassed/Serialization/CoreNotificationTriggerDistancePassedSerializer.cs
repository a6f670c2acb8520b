/*
 * Pairs the distance-passed writer and reader behind INotificationTriggerConditionSerializer. Each
 * serializer creates one of each at construction and hands back those same instances on every
 * GetReader or GetWriter call, so they are shared between callers.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.DistancePassed.Serialization
{
    public class CoreNotificationTriggerDistancePassedSerializer : INotificationTriggerConditionSerializer
    {
        private readonly CoreNotificationTriggerDistancePassedWriter _writer = new CoreNotificationTriggerDistancePassedWriter();
        private readonly CoreNotificationTriggerDistancePassedReader _reader = new CoreNotificationTriggerDistancePassedReader();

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
