/*
 * Exposes a trigger view as a read-only list of pages and returns the trigger condition it
 * produces.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Notifications.Client.Triggers
{
    public interface INotificationTriggerView
    {
        IReadOnlyList<NotificationTriggerViewPage> Pages { get; }

        INotificationTriggerCondition GetTriggerCondition();
    }
}
