using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color
{
    /// <summary>
    /// The settings page entry of the track colour templates, which TrackColorTemplatesSettingInfo
    /// hands out.
    /// </summary>
    internal sealed class TrackColorTemplatesSettingViewInfo : SettingViewInfo
    {
        public TrackColorTemplatesSettingViewInfo(TrackColorTemplatesSetting setting)
            : base(TrackColorTemplatesSetting.Id, setting)
        {
        }
    }
}
