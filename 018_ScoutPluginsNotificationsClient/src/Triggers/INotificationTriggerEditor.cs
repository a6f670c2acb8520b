/*
 * Covers three jobs for a given trigger id: building its condition view and supplying its default
 * message content. It can also create a new condition from a pattern condition.
 */
using System;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;

namespace Scout.Plugins.Notifications.Client.Triggers
{
    public interface INotificationTriggerEditor
    {
        INotificationTriggerView CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition);

        NotificationMessageDefaultContent GetDefaultMessageContent(Guid triggerId);

        INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern);
    }
}
