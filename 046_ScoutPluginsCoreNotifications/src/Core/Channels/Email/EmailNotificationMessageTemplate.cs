/*
 * Stored email template with subject, text and an HTML flag in readonly fields; the email reader
 * gives IsHtml false for version 1 data.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Email
{
	public class EmailNotificationMessageTemplate : INotificationChannelMessageTemplate
	{
		public readonly string Subject;
		public readonly string Text;
		public readonly bool IsHtml;

		public EmailNotificationMessageTemplate(string subject, string text, bool isHtml)
		{
			Subject = subject;
			Text = text;
			IsHtml = isHtml;
		}
	}
}
