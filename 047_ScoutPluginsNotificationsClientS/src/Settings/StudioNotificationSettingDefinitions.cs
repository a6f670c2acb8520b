using System;

namespace Scout.Plugins.Notifications.Client.Studio.Settings
{
	/// <summary>
	/// Id, defaults and limits of StudioNotificationSettings.
	/// </summary>
	internal static class StudioNotificationSettingDefinitions
	{
		public static readonly Guid SettingId = new Guid("6B0A4C52-0F7E-4C3B-9D61-2E8F5A7C1D94");

		public const int DefaultMaxVisibleNotificationCount = 50;

		public const bool DefaultPlaySound = true;

		/// <summary>
		/// Upper bound the settings page accepts for the browser size.
		/// </summary>
		public const int MaxVisibleNotificationCount = 500;
	}
}
