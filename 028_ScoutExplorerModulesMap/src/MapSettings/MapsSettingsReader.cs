/*
 * Reads a MapsSetting from a deserialization stream in the order the writer stores it: the map
 * Guid first, then the nullable Area.
 */
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Map.MapSettings
{
    public class MapsSettingsReader : ICustomReader<MapsSetting>, ICustomReader<ISetting>
    {
        #region ICustomReader Members

        public MapsSetting Read(DeserializationStream stream)
        {
            return new MapsSetting { SelectedMapId = stream.ReadGuid(), Area = stream.ReadNullable(stream.ReadArea) };
        }

        /// <summary>
        /// The ISetting read forwards to the typed read, so both interfaces share one format.
        /// </summary>
        ISetting ICustomReader<ISetting>.Read(DeserializationStream stream)
        {
            return Read(stream);
        }

        #endregion
    }
}
