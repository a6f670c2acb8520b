using System;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color
{
    /// <summary>
    /// The settings page entry of the track colour templates, which TrackColorTemplatesSettingInfo
    /// hands out.
    /// </summary>
    internal sealed class TrackColorTemplatesSettingViewInfo : SettingViewInfo
    {
        private readonly TrackColorTemplatesSetting _setting;

        public TrackColorTemplatesSettingViewInfo(TrackColorTemplatesSetting setting)
            : base(TrackColorTemplatesSetting.Id)
        {
            _setting = setting;
        }

        /// <summary>
        /// The page has no editor view of its own: the templates it holds are saved as they are.
        /// </summary>
        public override void SaveSetting(Action<bool> callback)
        {
            SettingsController.Instance.SaveSetting(_setting, callback);
        }
    }
}
