using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.Explorer.Properties;
using Scout.Plugins.Core.Client.Settings;

namespace Scout.Plugins.Core.Client.Explorer.VewSettings
{
    /// <summary>
    /// The view settings page: its title and editor; the base class saves the edited setting.
    /// </summary>
    public class ViewSettingViewInfo : SettingViewInfo
    {
        public ViewSettingViewInfo(ViewSetting setting)
            : base(ViewSetting.Id)
        {
            StandardSettingViewInfo.Title = Resources.ViewSettings_Title;
            SettingsView = new ViewSettingView { Model = new ViewSettingViewModel(setting) };
        }
    }
}
