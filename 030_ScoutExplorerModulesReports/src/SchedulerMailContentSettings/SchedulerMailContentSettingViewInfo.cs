using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Reports.SchedulerMailContentSettings
{
    internal sealed class SchedulerMailContentSettingViewInfo : SettingViewInfo
    {
        public SchedulerMailContentSettingViewInfo(SchedulerMailContentSetting setting, ISettingParams settingParams)
            : base(SchedulerMailContentSetting.Id, setting)
        {
        }
    }
}
