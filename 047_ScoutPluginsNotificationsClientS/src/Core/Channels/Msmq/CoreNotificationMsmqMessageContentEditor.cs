/*
 * Builds the editor for an MSMQ message. A view model is created with the tag context,
 * initialized, loaded from the content, and returned together with a view whose ViewModel setter
 * connects the caret handling.
 */
using System;

using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Core.Notifications.Core.Channels.Msmq;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Msmq
{
    public class CoreNotificationMsmqMessageContentEditor : INotificationMessageEditor
    {
        public NotificationMessageViewInfo CreateMessageTemplateView(Guid channelTypeId, INotificationChannelMessageTemplate content, NotificationTagContext tagContext)
        {
            CoreNotificationMsmqMessageContentViewModel viewModel = new CoreNotificationMsmqMessageContentViewModel(tagContext);
            viewModel.Init();
            // For any template that is not an MsmqNotificationMessageTemplate, "as" gives null,
            // and ApplyContent then starts from an empty title and text.
            viewModel.ApplyContent(content as MsmqNotificationMessageTemplate);

            return new NotificationMessageViewInfo(new CoreNotificationMsmqMessageContentView() { ViewModel = viewModel }, viewModel);
        }
    }
}
