/*
 * Registers the notification settings section with its title, icon and display order, and creates
 * the view with a view model seeded from the given settings.
 */
using System;

using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Notifications.Client.Studio.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Settings
{
	internal sealed class StudioNotificationSettingViewInfo : SettingViewInfo
	{
		public StudioNotificationSettingViewInfo(StudioNotificationSettings settings)
			: base(StudioNotificationSettingDefinitions.SettingId)
		{
			StandardSettingViewInfo = new StandardSettingViewInfo
				{
					Title = Resources.NotificationBrowserViewModel_Title,
					Icon = new Uri("/Scout.Plugins.Notifications.Client.Studio;component/Images/Notice.png", UriKind.Relative),
					DisplayIndex = 100,
				};

			SettingsView = new StudioNotificationSettingView { ViewModel = new StudioNotificationSettingViewModel(settings) };
		}

		/// <summary>
		/// Adds nothing to the base save and passes the callback straight through.
		/// </summary>
		public override void SaveSetting(Action<bool> callback)
		{
			base.SaveSetting(callback);
		}
	}
}
