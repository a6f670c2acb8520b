using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.UnitGroupSources;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.UnitGroups
{
    /// <summary>
    /// Settings page entry for where the unit groups come from (client or server); the view model
    /// edits the setting in place, so the base save stores it.
    /// </summary>
    public class UnitGroupSourceSettingViewInfo : SettingViewInfo
    {
        public UnitGroupSourceSettingViewInfo(UnitGroupSourceSetting setting)
            : base(UnitGroupSourceSetting.Id)
        {
            SettingsView = new UnitGroupSourceSettingView { Model = new UnitGroupSourceSettingViewModel(setting) };
            StandardSettingViewInfo.Title = Resources.Settings_UnitGroupBox_Title;
        }
    }
}
