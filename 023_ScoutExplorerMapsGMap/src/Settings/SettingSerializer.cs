/*
 * Persists a GMapSetting as the VisibleItems Guid array followed by the nullable
 * SelectedMapItemId. The reader expects exactly this order, so the reader and writer must change
 * together.
 */
using Scout.Infrastructure.Serialization;
using ISetting = Scout.Infrastructure.Client.Settings.ISetting;

namespace Scout.Explorer.Maps.GMap.Settings
{	
	public sealed class SettingReader : ICustomReader<GMapSetting>
	{
		public GMapSetting Read(DeserializationStream stream)
		{
			return new GMapSetting
			       {
				       VisibleItems = stream.ReadArray(stream.ReadGuid), 
					   SelectedMapItemId = stream.ReadNullable(stream.ReadGuid)
			       };
		}
	}

	public sealed class SettingWriter : ICustomWriter<GMapSetting>, ICustomWriter<ISetting>
	{
		public void Write(SerializationStream stream, GMapSetting settings)
		{
			stream.WriteArray(settings.VisibleItems, stream.Write);
            stream.WriteNullable(settings.SelectedMapItemId, e => stream.Write(e));
        }

        /// <summary>
        /// Serves callers that hold the setting only as an ISetting and passes it on to the typed
        /// overload.
        /// </summary>
        public void Write(SerializationStream stream, ISetting data)
		{
			Write(stream, data as GMapSetting);
		}
	}
}
