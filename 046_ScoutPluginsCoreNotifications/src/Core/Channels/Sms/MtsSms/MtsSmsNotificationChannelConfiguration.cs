/*
 * Holds login, password, naming and extra properties for one SMS channel in read-only fields that
 * the constructor sets once. The serializer under Serialization writes them in declaration order.
 */
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Sms.MtsSms
{
	public sealed class MtsSmsNotificationChannelConfiguration : INotificationChannelConfiguration
	{
		public readonly string Login;
		public readonly string Password;
		public readonly string Naming;
		public readonly PropertyContainer Properties;

		public MtsSmsNotificationChannelConfiguration(string login, string password, string naming, PropertyContainer properties)
		{
			Login = login;
			Password = password;
			Naming = naming;
			Properties = properties;
		}
	}
}
