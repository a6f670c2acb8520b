/*
 * Builds the editor view for an SMS channel message template. It creates a view model from the tag
 * context, loads the template, binds the view to it, and returns both as one view info.
 */
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Sms;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Sms
{
    internal sealed class CoreNotificationSmsMessageContentEditor : INotificationMessageEditor
    {
        public NotificationMessageViewInfo CreateMessageTemplateView(
            System.Guid channelTypeId,
            INotificationChannelMessageTemplate template, 
            NotificationTagContext tagContext)
        {
            var viewModel = new CoreNotificationSmsMessageContentViewModel(tagContext);
            // A template of another type casts to null, and ApplyContent then starts from an empty
            // SMS template.
            viewModel.ApplyContent(template as SmsNotificationMessageTemplate);

            var view = new CoreNotificationSmsMessageContentView() { ViewModel = viewModel };
            return new NotificationMessageViewInfo(view, viewModel);
        }
    }
}
