/*
 * Builds the view for a notification channel type from its id and an existing configuration.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Notifications.Client.Channels
{
    public interface INotificationChannelEditor
    {
        NotificationChannelViewInfo CreateChannelView(Guid channelTypeId, INotificationChannelConfiguration configuration);
    }
}
