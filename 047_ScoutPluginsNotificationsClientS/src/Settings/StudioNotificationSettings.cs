using System;

using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Notifications.Client.Studio.Settings
{
	/// <summary>
	/// Personal settings of the notification browser: how many notifications it keeps and whether a
	/// new one plays a sound.
	/// </summary>
	public sealed class StudioNotificationSettings : ISetting
	{
		public StudioNotificationSettings()
			: this(StudioNotificationSettingDefinitions.DefaultMaxVisibleNotificationCount, StudioNotificationSettingDefinitions.DefaultPlaySound)
		{
		}

		public StudioNotificationSettings(int maxVisibleNotificationCount, bool playSound)
		{
			MaxVisibleNotificationCount = maxVisibleNotificationCount;
			PlaySound = playSound;
		}

		public int MaxVisibleNotificationCount { get; private set; }

		public bool PlaySound { get; private set; }

		public Guid SettingId { get { return StudioNotificationSettingDefinitions.SettingId; } }

		public ISetting Clone()
		{
			return new StudioNotificationSettings(MaxVisibleNotificationCount, PlaySound);
		}
	}
}
