/*
 * Keeps a template's title and text in read-only fields. The writer and reader under Serialization
 * store the title first and then the text.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Msmq
{
	public class MsmqNotificationMessageTemplate : INotificationChannelMessageTemplate
	{
		public readonly string Title;
		public readonly string Text;

		public MsmqNotificationMessageTemplate(string title, string text)
		{
			Title = title;
			Text = text;
		}
	}
}
