/*
 * Wraps the text of one outgoing SMS message in a read-only field set once by the constructor.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.BeelineSms
{
	public sealed class BeelineSmsNotificationMessageContent : INotificationChannelMessageContent
	{
		public readonly string Text;

		public BeelineSmsNotificationMessageContent(string text)
		{
			Text = text;
		}
	}
}
