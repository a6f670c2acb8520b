using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Reports.Templates
{
    internal sealed class ReportTemplatesSettingViewInfo : SettingViewInfo
    {
        public ReportTemplatesSettingViewInfo(ReportTemplatesSetting setting)
            : base(ReportTemplatesSetting.Id, setting)
        {
        }
    }
}
