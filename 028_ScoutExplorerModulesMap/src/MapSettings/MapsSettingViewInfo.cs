using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Explorer.Modules.Map.MapSettings;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Map.MapSettings
{
	/// <summary>
	/// Settings page entry for the map settings; saving is delegated to the page's view model
	/// rather than done here.
	/// </summary>
	public class MapsSettingViewInfo : SettingViewInfo
	{
		/// <summary>
		/// The page lists the settings of every registered map engine, loaded by the view model's Init.
		/// </summary>
		public MapsSettingViewInfo(MapsSetting setting)
			: base(MapsSetting.Id)
		{
			var model = new MapsSettingViewModel(setting);
			SettingsView = new MapsSettingView { Model = model };
			StandardSettingViewInfo.Title = Properties.Resources.Module_Title;
			model.Init();
		}

		/// <summary>
		/// The callback is never invoked here; each map item clears its own busy flag when its save
		/// completes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SaveSetting(System.Action<bool> callback)
		{
			((MapsSettingViewModel)GetSettingViewModel()).SaveSettings();
		}
	}
}
