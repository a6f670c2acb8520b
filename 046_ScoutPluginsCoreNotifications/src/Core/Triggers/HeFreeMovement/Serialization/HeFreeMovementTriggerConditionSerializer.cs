/*
 * Pairs the HeFreeMovement condition writer and reader. It creates one of each per serializer and
 * returns those same instances from every GetReader and GetWriter call, so all callers of one
 * serializer share them.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.HeFreeMovement.Serialization
{
    public class HeFreeMovementTriggerConditionSerializer : INotificationTriggerConditionSerializer
    {
        private readonly HeFreeMovementTriggerConditionWriter _writer = new HeFreeMovementTriggerConditionWriter();
        private readonly HeFreeMovementTriggerConditionReader _reader = new HeFreeMovementTriggerConditionReader();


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
