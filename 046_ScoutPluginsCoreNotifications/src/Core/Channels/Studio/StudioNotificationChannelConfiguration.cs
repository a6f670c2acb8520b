/*
 * Studio channel settings made of one property container, exposed as Properties and set only by
 * the constructor from customFields.
 */
using Scout.Platform.Library;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Studio
{
	public sealed class StudioNotificationChannelConfiguration : INotificationChannelConfiguration
	{
		public PropertyContainer Properties { get; private set; }

		public StudioNotificationChannelConfiguration(PropertyContainer customFields)
		{
			Properties = customFields;
		}
	}
}
