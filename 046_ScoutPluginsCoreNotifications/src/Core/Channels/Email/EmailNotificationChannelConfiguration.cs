/*
 * Immutable settings for an email channel: SSL flag, host and port, sender name, an authorization
 * switch with login and password, a timeout and a send interval. The constructor stores every
 * argument as given without checks. The email writer and reader put the properties on the stream
 * in this same declaration order.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Email
{
	public class EmailNotificationChannelConfiguration : INotificationChannelConfiguration
	{
		public bool UseSsl { get; private set; }
		public string Host { get; private set; }
		public int Port { get; private set; }
		public string SenderName { get; private set; }
		public bool UseAuthorization { get; private set; }
		public string Login { get; private set; }
		public string Password { get; private set; }
		public TimeSpan Timeout { get; private set; }
		public TimeSpan SendInterval { get; private set; }

		public EmailNotificationChannelConfiguration(bool useSsl, string host, int port, string senderName,
			bool useAuthorizaiton, string login, string password, TimeSpan timeout, TimeSpan sendInterval)
		{
			UseSsl = useSsl;
			Host = host;
			Port = port;
			SenderName = senderName;
			UseAuthorization = useAuthorizaiton;
			Login = login;
			Password = password;
			Timeout = timeout;
			SendInterval = sendInterval;
		}
	}
}
