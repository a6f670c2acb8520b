using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings
{
    /// <summary>
    /// Settings page entry for the online-data statuses (delay and offline times, colours); the
    /// view model edits the setting in place, so the base save stores it.
    /// </summary>
    public class OnlineDataSettingViewInfo : SettingViewInfo
    {
        public OnlineDataSettingViewInfo(OnlineDataSetting setting)
            : base(OnlineDataSetting.Id)
        {
            SettingsView = new OnlineDataSettingView { Model = new OnlineDataSettingViewModel(setting) };
            StandardSettingViewInfo.Title = Resources.OnlineDataSettings_Command;
        }
    }
}
