/*
 * Builds view info for an icons setting, keyed by that setting's id.
 */
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Core.Client.Settings.IconSettings {
	public class IconsSettingViewInfo: SettingViewInfo {
		public IconsSettingViewInfo( IconsSetting setting )
			: base( setting.SettingId ) {
		}
	}
}
