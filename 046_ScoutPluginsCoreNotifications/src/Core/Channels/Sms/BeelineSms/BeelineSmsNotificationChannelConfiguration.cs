/*
 * Holds credentials, a sender name and extra properties for one SMS channel in read-only fields
 * that the constructor sets once. The serializer under Serialization writes them in declaration
 * order.
 */
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.BeelineSms
{
	public sealed class BeelineSmsNotificationChannelConfiguration : INotificationChannelConfiguration
	{
		public readonly string User;
		public readonly string Password;
		public readonly string SenderName;
		public readonly PropertyContainer Properties;

		public BeelineSmsNotificationChannelConfiguration(string user, string password, string senderName, PropertyContainer properties)
		{
			User = user;
			Password = password;
			SenderName = senderName;
			Properties = properties;
		}
	}
}
