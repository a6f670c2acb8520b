/*
 * Wraps the text of one outgoing SMS message in a read-only field that only the constructor sets.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.MtsSms
{
	public sealed class MtsSmsNotificationMessageContent : INotificationChannelMessageContent
	{
		public readonly string Text;

		public MtsSmsNotificationMessageContent(string text)
		{
			Text = text;
		}
	}
}
