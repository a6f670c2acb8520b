/*
 * Immutable MSMQ channel settings: target host and queue name, a send interval, and a custom type
 * name with its property container. The constructor takes queueHost before queueName although
 * QueueName is declared first, so positional callers must follow the parameter list.
 */
using System;
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Msmq
{
	public class MsmqNotificationChannelConfiguration : INotificationChannelConfiguration
	{
		public readonly string QueueName;
		public readonly TimeSpan SendInterval;
		public readonly string QueueHost;
		public readonly string CustomType;
		public readonly PropertyContainer CustomSettings;

		public MsmqNotificationChannelConfiguration(string queueHost, string queueName,
			TimeSpan sendInterval, string customType, PropertyContainer customSettings)
		{
			QueueName = queueName;
			SendInterval = sendInterval;
			QueueHost = queueHost;
			CustomType = customType;
			CustomSettings = customSettings;
		}
	}
}
