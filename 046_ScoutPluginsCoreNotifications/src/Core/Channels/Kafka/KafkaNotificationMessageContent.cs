/*
 * Carries one outgoing message as a title, a text, a trigger-type Guid and a PropertyContainer of
 * properties. Each property has a private setter that only the constructor assigns, so an instance
 * keeps the values it was built with.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Kafka
{
	public sealed class KafkaNotificationMessageContent : INotificationChannelMessageContent
	{
		public Guid TriggerType { get; private set; }

		public string Title { get; private set; }

		public string Text { get; private set; }

		public PropertyContainer Properties { get; private set; }

		public KafkaNotificationMessageContent(string title, string text, Guid triggerType, PropertyContainer properties)
		{
			Title = title;
			Text = text;
			TriggerType = triggerType;
			Properties = properties;
		}
	}
}
