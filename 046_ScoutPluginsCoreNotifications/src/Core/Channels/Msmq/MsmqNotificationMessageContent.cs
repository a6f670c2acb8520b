/*
 * Immutable MSMQ message content with a title, text, a trigger type Guid and a property container;
 * the constructor takes the Guid after the two strings.
 */
using System;
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Msmq
{
	public sealed class MsmqNotificationMessageContent : INotificationChannelMessageContent
	{
		public Guid TriggerType { get; private set; }

		public string Title { get; private set; }
		
		public string Text { get; private set; }
		
		public PropertyContainer Properties { get; private set; }

		public MsmqNotificationMessageContent(string title, string text,
			Guid triggerType, PropertyContainer properties)
		{
			Title = title;
			Text = text;
			TriggerType = triggerType;
			Properties = properties;
		}
	}
}
