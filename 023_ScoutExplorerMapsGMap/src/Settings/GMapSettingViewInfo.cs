/*
 * Builds the settings page for a GMapSetting. It registers under GMapSetting.Id, takes its title
 * from the MapName resource, and creates the editor view bound to a new view model over the given
 * setting.
 */
using Scout.Plugins.Map.Client.Settings;

namespace Scout.Explorer.Maps.GMap.Settings
{
	public class GMapSettingViewInfo : Scout.Infrastructure.Client.Settings.SettingViewInfo, IMapSettingViewInfo
	{
		public GMapSettingViewInfo(GMapSetting setting)
			: base(GMapSetting.Id)
		{
			StandardSettingViewInfo.Title = Name;
			SettingsView = new GMapSettingView { Model = new GMapSettingViewModel(setting) };
		}

		public string Name
		{
			get
			{
				return Properties.Resources.MapName;
			}
		}
	}
}
