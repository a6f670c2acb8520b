/*
 * Builds the editor for a Kafka message. A view model is created with the tag context,
 * initialized, filled from the given content, and paired with a view whose ViewModel property
 * hooks up the caret handling.
 */
using System;

using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Core.Notifications.Core.Channels.Kafka;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Kafka
{
    public class CoreNotificationKafkaMessageContentEditor : INotificationMessageEditor
    {
        public NotificationMessageViewInfo CreateMessageTemplateView(Guid channelTypeId, INotificationChannelMessageTemplate content, NotificationTagContext tagContext)
        {
            CoreNotificationKafkaMessageContentViewModel viewModel = new CoreNotificationKafkaMessageContentViewModel(tagContext);
            viewModel.Init();
            // "as" yields null when the content is not a KafkaNotificationMessageTemplate, so the
            // model is handed null instead of a failed cast.
            viewModel.ApplyContent(content as KafkaNotificationMessageTemplate);

            return new NotificationMessageViewInfo(new CoreNotificationKafkaMessageContentView() { ViewModel = viewModel }, viewModel);
        }
    }
}
