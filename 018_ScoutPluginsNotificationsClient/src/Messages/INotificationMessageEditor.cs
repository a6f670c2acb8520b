/*
 * Builds the editing view for a message template of a given channel type from an existing template
 * and a tag context.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Tags;

namespace Scout.Plugins.Notifications.Client.Messages
{
    public interface INotificationMessageEditor
    {
        NotificationMessageViewInfo CreateMessageTemplateView(Guid channelTypeId, INotificationChannelMessageTemplate template, NotificationTagContext tagContext);
    }
}
