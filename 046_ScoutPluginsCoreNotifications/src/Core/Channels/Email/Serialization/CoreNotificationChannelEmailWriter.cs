/*
 * Writes email channel configurations and email message templates to a serialization stream, each
 * passed to WriteNullableClassWithVersion with its version byte so the reader can choose the
 * matching layout. The field order in the two private writers defines that layout. Any change to
 * it has to be mirrored in the email reader, and the reader needs a new version branch for it.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Core.Channels.Email.Serialization
{
	public class CoreNotificationChannelEmailWriter : ICustomWriter<INotificationChannelConfiguration>,
		ICustomWriter<INotificationChannelMessageTemplate>
	{
		public const byte ConfigurationVersion = 1;
		/// <summary>
		/// Version 2 adds the IsHtml flag after the text; the reader still accepts version 1 and
		/// treats it as plain text.
		/// </summary>
		public const byte MessageContentVersion = 2;

		public void Write(SerializationStream stream, INotificationChannelConfiguration data)
		{
			var configuration = data as EmailNotificationChannelConfiguration;

			stream.WriteNullableClassWithVersion(configuration,
				ConfigurationVersion, WriteChannelConfiguration);
		}

		public void Write(SerializationStream stream, INotificationChannelMessageTemplate data)
		{
			var settings = data as EmailNotificationMessageTemplate;

			stream.WriteNullableClassWithVersion(settings,
				MessageContentVersion, WriteScenarioChannelMessageContent);
		}

		private static void WriteChannelConfiguration(SerializationStream stream,
			EmailNotificationChannelConfiguration data)
		{
			stream.Write(data.UseSsl);
			stream.Write(data.Host);
			stream.Write(data.Port);
			stream.Write(data.SenderName);
			stream.Write(data.UseAuthorization);
			stream.Write(data.Login);
			stream.Write(data.Password);
			stream.Write(data.Timeout);
			stream.Write(data.SendInterval);
		}

		private static void WriteScenarioChannelMessageContent(SerializationStream stream,
			EmailNotificationMessageTemplate settings)
		{
			stream.Write(settings.Subject);
			stream.Write(settings.Text);
			stream.Write(settings.IsHtml);
		}
	}
}
