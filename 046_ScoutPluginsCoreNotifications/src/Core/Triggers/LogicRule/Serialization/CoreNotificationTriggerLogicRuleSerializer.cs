/*
 * Supplies the logic rule condition's reader and writer; each is built once with the serializer
 * and returned as the same instance on every call.
 */
using JetBrains.Annotations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.LogicRule.Serialization
{
    public class CoreNotificationTriggerLogicRuleSerializer : INotificationTriggerConditionSerializer
    {
        /// <summary>
        /// The writer emits version 2, which the paired reader understands alongside version 1.
        /// </summary>
        private readonly CoreNotificationTriggerLogicRuleWriter _writer = new CoreNotificationTriggerLogicRuleWriter();
        private readonly CoreNotificationTriggerLogicRuleReader _reader = new CoreNotificationTriggerLogicRuleReader();

        [NotNull]
        public ICustomReader<INotificationTriggerCondition> GetReader()
        {
            return _reader;
        }

        [NotNull]
        public ICustomWriter<INotificationTriggerCondition> GetWriter()
        {
            return _writer;
        }
    }
}
