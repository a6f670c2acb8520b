using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Map.Client.Settings
{
    /// <summary>
    /// Marks the settings infos of map engines, which the map settings page gathers.
    /// </summary>
    public interface IMapSettingInfo : ISettingInfo
    {
    }
}
