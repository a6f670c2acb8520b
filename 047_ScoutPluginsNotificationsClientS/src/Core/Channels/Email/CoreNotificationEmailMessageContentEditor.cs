/*
 * Builds the editor view for an email channel message template. It creates a view model from the
 * tag context, initializes it, loads the given template into it, and returns it together with the
 * view bound to it.
 */
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Email;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Channels.Email;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Email
{
    public class CoreNotificationEmailMessageContentEditor : INotificationMessageEditor
    {
        public NotificationMessageViewInfo CreateMessageTemplateView(
            System.Guid channelTypeId,
            INotificationChannelMessageTemplate content,
            NotificationTagContext tagContext)
        {
            var viewModel = new CoreNotificationEmailMessageContentViewModel(tagContext);
            viewModel.Init();
            // The `as` cast gives null for any template that is not an email template, so
            // ApplyContent must accept null.
            viewModel.ApplyContent(content as EmailNotificationMessageTemplate);

            var view = new CoreNotificationEmailMessageContentView { ViewModel = viewModel };
            return new NotificationMessageViewInfo(view, viewModel);
        }
    }
}
