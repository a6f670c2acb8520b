using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Reports.SchedulerMailContentSettings
{
    internal sealed class SchedulerMailContentSettingViewInfo : SettingViewInfo
    {
        private readonly SchedulerMailContentSetting _setting;

        public SchedulerMailContentSettingViewInfo(SchedulerMailContentSetting setting, ISettingParams settingParams)
            : base(SchedulerMailContentSetting.Id)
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
