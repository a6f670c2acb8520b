/*
 * Builds the editor view for a Studio channel message template. It creates the view model, calls
 * Init to set the default color, loads the template, and returns the view bound to that view
 * model.
 */
using System.Windows;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Channels.Studio;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Studio
{
    public class CoreNotificationStudioMessageContentEditor : INotificationMessageEditor
    {
        public NotificationMessageViewInfo CreateMessageTemplateView(
            System.Guid channelTypeId, 
            INotificationChannelMessageTemplate content,
            NotificationTagContext tagContext)
        {
            var viewModel = new CoreNotificationStudioMessageContentViewModel(tagContext);
            // Init must come first. ApplyContent builds its empty fallback template from the
            // current color, so a null template then gets the black that Init sets.
            viewModel.Init();
            viewModel.ApplyContent(content as StudioNotificationMessageTemplate);

            var view = new CoreNotificationStudioMessageContentView { ViewModel = viewModel };
            return new NotificationMessageViewInfo(view, viewModel);
        }
    }
}
