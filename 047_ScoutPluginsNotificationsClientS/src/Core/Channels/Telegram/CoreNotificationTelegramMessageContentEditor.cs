/*
 * Builds the editing UI for a Telegram message template. A view model bound to the tag context is
 * loaded from the template and set on its view, and the pair is returned as a
 * NotificationMessageViewInfo.
 */
#region

using System;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Telegram;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Telegram
{
    public class CoreNotificationTelegramMessageContentEditor : INotificationMessageEditor
    {
		public NotificationMessageViewInfo CreateMessageTemplateView(Guid channelTypeId, INotificationChannelMessageTemplate content, NotificationTagContext tagContext)
		{
		    var viewModel = new CoreNotificationTelegramMessageContentViewModel(tagContext);
		    // A template of another type arrives as null, which ApplyContent loads as an empty
		    // subject and text.
		    viewModel.ApplyContent(content as TelegramNotificationMessageTemplate);

			var view = new CoreNotificationTelegramMessageContentView
			{
				ViewModel = viewModel
			};

			return new NotificationMessageViewInfo(view, viewModel);
		}
    }
}
