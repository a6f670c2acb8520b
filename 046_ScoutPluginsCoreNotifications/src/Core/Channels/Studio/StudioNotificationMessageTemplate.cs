/*
 * Stored Studio template with title, text, colour and a sound flag in readonly fields. The Studio
 * writer serializes them in this order, and version 1 data reads PlaySound as false.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Studio
{
	public sealed class StudioNotificationMessageTemplate : INotificationChannelMessageTemplate
	{
		public readonly string Title;
		public readonly string Text;
		public readonly StudioNotificationColor Color;
		public readonly bool PlaySound;

		public StudioNotificationMessageTemplate(string title, string text, StudioNotificationColor color, bool playSound)
		{
			Title = title;
			Text = text;
			Color = color;
			PlaySound = playSound;
		}
	}
}
