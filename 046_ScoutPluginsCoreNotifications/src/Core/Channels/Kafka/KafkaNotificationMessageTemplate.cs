/*
 * Stores a message template as a title and a text in read-only fields, assigned once by the
 * constructor without checks.
 */
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Kafka
{
	public class KafkaNotificationMessageTemplate : INotificationChannelMessageTemplate
	{
		public readonly string Title;
		public readonly string Text;

		public KafkaNotificationMessageTemplate(string title, string text)
		{
			Title = title;
			Text = text;
		}
	}
}
