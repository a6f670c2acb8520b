/*
 * Serializes a UnitGroupSourceSetting as an Int32 version, the source cast to one byte, and the
 * FirstChangeToServerHandled flag, which is the order the reader expects.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.UnitGroupSources;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.UnitGroups
{
    public class UnitGroupSourceSettingWriter : 
        ICustomWriter<UnitGroupSourceSetting>,
        ICustomWriter<ISetting>
    {
        /// <summary>
        /// The reader accepts only this value, so changing it makes previously written data fail to
        /// load.
        /// </summary>
        public const int Version = 1;

        public void Write(SerializationStream stream, UnitGroupSourceSetting settings)
        {
            stream.Write(Version);
            stream.Write((byte)settings.UnitGroupSource);
            stream.Write(settings.FirstChangeToServerHandled);
        }


        public void Write(SerializationStream stream, ISetting data)
        {
            // Settings of any other type are skipped and nothing is written.
            if (data is UnitGroupSourceSetting)
            {
                Write(stream, data as UnitGroupSourceSetting);
            }
        }
    }
}
