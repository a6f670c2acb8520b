using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Notifications.Client.Studio.Settings
{
	internal sealed class StudioNotificationSettingReader : ICustomReader<ISetting>
	{
		public ISetting Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadSettings);
		}

		/// <summary>
		/// Reads the fields in the order StudioNotificationSettingWriter writes them; the sound flag
		/// came with version 2, so older data keeps the default.
		/// </summary>
		private static StudioNotificationSettings ReadSettings(DeserializationStream stream, byte version)
		{
			int maxVisibleNotificationCount = stream.ReadInt32();
			bool playSound = version >= 2 ? stream.ReadBoolean() : StudioNotificationSettingDefinitions.DefaultPlaySound;
			return new StudioNotificationSettings(maxVisibleNotificationCount, playSound);
		}
	}
}
