using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Reports.Templates
{
    internal sealed class ReportTemplatesSettingViewInfo : SettingViewInfo
    {
        private readonly ReportTemplatesSetting _setting;

        public ReportTemplatesSettingViewInfo(ReportTemplatesSetting setting)
            : base(ReportTemplatesSetting.Id)
        {
            _setting = setting;
        }

        /// <summary>
        /// The page has no editor view of its own: the setting it holds is saved as it is.
        /// </summary>
        public override void SaveSetting(System.Action<bool> callback)
        {
            SettingsController.Instance.SaveSetting(_setting, callback);
        }
    }
}
