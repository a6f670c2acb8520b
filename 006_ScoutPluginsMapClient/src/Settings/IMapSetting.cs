using System;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Map.Client.Settings
{
    /// <summary>
    /// The stored settings of one map engine; the map reads and writes them as a whole.
    /// </summary>
    public interface IMapSetting : ISetting
    {
        /// <summary>
        /// The map (provider, atlas) shown last.
        /// </summary>
        Guid? SelectedMapItemId { get; set; }
    }
}
