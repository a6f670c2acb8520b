/*
 * Pairs a trigger type id with its condition, which may be a typed object, a
 * NotificationTriggerRawCondition holding undecoded bytes, or null.
 */
using System;
using Scout.Plugins.Core.Notifications.Triggers;


namespace Scout.Plugins.Core.Notifications.Api.v0.Triggers
{
    public class NotificationTriggerDto
    {
        public readonly Guid TriggerType;
        public readonly INotificationTriggerCondition Condition;

        public NotificationTriggerDto(Guid triggerType, INotificationTriggerCondition condition)
        {
            TriggerType = triggerType;
            Condition = condition;
        }
    }
}
