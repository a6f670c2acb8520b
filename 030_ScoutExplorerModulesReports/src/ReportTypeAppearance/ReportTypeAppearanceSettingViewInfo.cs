using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Reports.ReportTypeAppearance
{
    internal sealed class ReportTypeAppearanceSettingViewInfo : SettingViewInfo
    {
        private readonly ReportTypeAppearanceSetting _setting;

        public ReportTypeAppearanceSettingViewInfo(ReportTypeAppearanceSetting setting, ISettingParams settingParams)
            : base(ReportTypeAppearanceSetting.Id)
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
