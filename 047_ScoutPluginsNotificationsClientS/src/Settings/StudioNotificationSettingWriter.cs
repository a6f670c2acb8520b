/*
 * Serializes notification settings under version 2, writing the count and then the sound flag, so
 * a reader must read them in that order; a setting of any other type is passed on as null.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Notifications.Client.Studio.Settings
{
	internal sealed class StudioNotificationSettingWriter : ICustomWriter<ISetting>
	{
		private const byte Version = 2;

		public void Write(SerializationStream stream, ISetting data)
		{
			stream.WriteNullableClassWithVersion(data as StudioNotificationSettings, Version, WriteSettings);
		}

		private static void WriteSettings(SerializationStream stream, StudioNotificationSettings data)
		{
			stream.Write(data.MaxVisibleNotificationCount);
			stream.Write(data.PlaySound);
		}
	}
}
