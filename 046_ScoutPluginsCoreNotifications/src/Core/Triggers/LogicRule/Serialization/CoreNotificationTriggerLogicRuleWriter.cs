/*
 * Writes a logic rule condition as a nullable record tagged with version 2. The five filter
 * objects are serialized through the shared common writer, and the name filter is written directly
 * as a string between the time and activation filters.
 */
using System;
using JetBrains.Annotations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.LogicRule.Serialization
{
    public class CoreNotificationTriggerLogicRuleWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// The reader handles versions 1 and 2, so any change to this number or to the layout needs
        /// a matching reader branch.
        /// </summary>
        public const int Version = 2;
        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, [CanBeNull] INotificationTriggerCondition data)
        {
            // Conditions that are not logic rule conditions become null through the as cast.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerLogicRuleCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerLogicRuleCondition condition)
        {
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            stream.Write(condition.NameFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.ActivationFilter);
        }
    }
}
