/*
 * Rebuilds an OnlineDataSetting from a stream written by SettingWriter, reading the fields in
 * exactly the order the writer wrote them.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings
{

    public sealed class SettingReader : ICustomReader<OnlineDataSetting>
    {
        public OnlineDataSetting Read(DeserializationStream stream)
        {
            int version = stream.ReadInt32();
            // Any other version number is rejected with SerializationException before any field is
            // read.
            if (version != SettingWriter.Version)
                throw new SerializationException();

            // Object-initializer members run in the order they are written, which keeps each read
            // aligned with the stream.
            return new OnlineDataSetting
            {
                DelayTimeSeconds = stream.ReadDouble(),
                OfflineTimeSeconds = stream.ReadDouble(),
                OnlineColor = stream.ReadInt32(),
                DelayColor = stream.ReadInt32(),
                OfflineColor = stream.ReadInt32(),
                HighlightOpacityLevel = stream.ReadDouble(),
                IsHighlightEnabled = stream.ReadBoolean()
            };
        }
    }

}
