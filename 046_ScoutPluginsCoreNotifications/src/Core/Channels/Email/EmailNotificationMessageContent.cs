/*
 * Immutable email content holding a subject, a body and a flag telling whether the body is HTML;
 * the constructor stores the values unchecked.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Email
{
	public sealed class EmailNotificationMessageContent : INotificationChannelMessageContent
	{
		public string Subject { get; private set; }
		public string Text { get; private set; }
		public bool IsHtml { get; private set; }

		public EmailNotificationMessageContent(string subject, string text, bool isHtml)
		{
			Subject = subject;
			Text = text;
			IsHtml = isHtml;
		}
	}
}
