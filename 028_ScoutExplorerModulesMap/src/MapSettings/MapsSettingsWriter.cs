/*
 * Writes a MapsSetting as the map Guid followed by the nullable Area, the order MapsSettingsReader
 * expects.
 */
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Map.MapSettings
{
    public class MapsSettingsWriter : ICustomWriter<MapsSetting>, ICustomWriter<ISetting>
    {
        #region ICustomWriter Members

        public void Write(SerializationStream stream, MapsSetting data)
        {
            // A null setting writes nothing at all. The ISetting overload turns any
            // non-MapsSetting into null, so such input also writes nothing.
            if (data == null)
                return;
            stream.Write(data.SelectedMapId);
            stream.WriteNullable(data.Area, stream.Write);
        }

        public void Write(SerializationStream stream, ISetting data)
        {
            Write(stream, data as MapsSetting);
        }

        #endregion
    }
}
