/*
 * Immutable Studio message content: title, text, a trigger type Guid, a colour and a property
 * container, all assigned once by the constructor. The constructor takes the Guid after title and
 * text, then the colour, then the properties.
 */
using System;
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Studio
{
	public sealed class StudioNotificationMessageContent : INotificationChannelMessageContent
	{
		public Guid TriggerType { get; private set; }

		public string Title { get; private set; }
		
		public string Text { get; private set; }
		
		public StudioNotificationColor Color { get; private set; }

		public PropertyContainer Properties { get; private set; }

		public StudioNotificationMessageContent(string title, string text,
			Guid triggerType, StudioNotificationColor color,
			PropertyContainer properties)
		{
			Title = title;
			Text = text;
			TriggerType = triggerType;
			Color = color;
			Properties = properties;
		}
	}
}
