using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Base
{
    /// <summary>
    /// The settings page entry of the track draw setting, which TrackDrawSettingInfo hands out.
    /// </summary>
    internal sealed class TrackDrawSettingViewInfo : SettingViewInfo
    {
        public TrackDrawSettingViewInfo(TrackDrawSetting setting)
            : base(TrackDrawSetting.Id, setting)
        {
        }
    }
}
