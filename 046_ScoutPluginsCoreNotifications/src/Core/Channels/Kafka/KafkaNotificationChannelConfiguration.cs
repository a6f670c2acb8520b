/*
 * Holds one channel's settings in four read-only fields that the constructor sets once: a topic
 * name, a send interval, a custom type string and a PropertyContainer of extra settings. No
 * argument is checked, so null values are stored as given.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Kafka
{
	public class KafkaNotificationChannelConfiguration : INotificationChannelConfiguration
	{
		public readonly string TopicName;
		public readonly TimeSpan SendInterval;
		public readonly string CustomType;
		public readonly PropertyContainer CustomSettings;

		public KafkaNotificationChannelConfiguration(string topicName, TimeSpan sendInterval, string customType, PropertyContainer customSettings)
		{
			TopicName = topicName;
			SendInterval = sendInterval;
			CustomType = customType;
			CustomSettings = customSettings;
		}
	}
}
