/*
 * Holds the text of an SMS template. Both SMS channel writers and readers store it as a single
 * string in version 1.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms
{
	public sealed class SmsNotificationMessageTemplate : INotificationChannelMessageTemplate
	{
		public readonly string Text;

		public SmsNotificationMessageTemplate(string text)
		{
			Text = text;
		}
	}
}
