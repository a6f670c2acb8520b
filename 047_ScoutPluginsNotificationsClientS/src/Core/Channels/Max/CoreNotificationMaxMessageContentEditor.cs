/*
 * Builds the editing UI for a Max channel message template. A view model bound to the tag context
 * is filled from the given template and set on its view, and both are returned together as a
 * NotificationMessageViewInfo.
 */
#region

using System;
using System.Windows;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Max;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Max
{
    public class CoreNotificationMaxMessageContentEditor : INotificationMessageEditor
    {
		public NotificationMessageViewInfo CreateMessageTemplateView(Guid channelTypeId, INotificationChannelMessageTemplate content, NotificationTagContext tagContext)
		{
		    var viewModel = new CoreNotificationMaxMessageContentViewModel(tagContext);
		    // The as cast passes null when the content is not a Max template.
		    viewModel.ApplyContent(content as MaxNotificationMessageTemplate);

			var view = new CoreNotificationMaxMessageContentView
			{
				ViewModel = viewModel
			};

			return new NotificationMessageViewInfo(view, viewModel);
		}
    }
}
