using System;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Base
{
    /// <summary>
    /// The settings page entry of the track draw setting, which TrackDrawSettingInfo hands out.
    /// </summary>
    internal sealed class TrackDrawSettingViewInfo : SettingViewInfo
    {
        private readonly TrackDrawSetting _setting;

        public TrackDrawSettingViewInfo(TrackDrawSetting setting)
            : base(TrackDrawSetting.Id)
        {
            _setting = setting;
        }

        /// <summary>
        /// The page has no editor view of its own: the setting it holds is saved as it is.
        /// </summary>
        public override void SaveSetting(Action<bool> callback)
        {
            SettingsController.Instance.SaveSetting(_setting, callback);
        }
    }
}
