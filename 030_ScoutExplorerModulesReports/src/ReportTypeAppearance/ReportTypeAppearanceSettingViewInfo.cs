using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Reports.ReportTypeAppearance
{
    internal sealed class ReportTypeAppearanceSettingViewInfo : SettingViewInfo
    {
        public ReportTypeAppearanceSettingViewInfo(ReportTypeAppearanceSetting setting, ISettingParams settingParams)
            : base(ReportTypeAppearanceSetting.Id, setting)
        {
        }
    }
}
