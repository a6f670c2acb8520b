/*
 * Serializes an OnlineDataSetting as a version number followed by its seven fields; SettingReader
 * depends on this exact order and these types.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings
{

    public sealed class SettingWriter : ICustomWriter<OnlineDataSetting>, ICustomWriter<ISetting>
    {
        /// <summary>
        /// Changing the layout means changing this value and the reader's check together.
        /// </summary>
        public const int Version = 1;

        public void Write(SerializationStream stream, OnlineDataSetting settings)
        {
            stream.Write(Version);
            stream.Write(settings.DelayTimeSeconds);
            stream.Write(settings.OfflineTimeSeconds);
            stream.Write(settings.OnlineColor);
            stream.Write(settings.DelayColor);
            stream.Write(settings.OfflineColor);
            stream.Write(settings.HighlightOpacityLevel);
            stream.Write(settings.IsHighlightEnabled);
        }

        /// <summary>
        /// Lets the settings framework write through the ISetting interface by casting to the
        /// concrete type.
        /// </summary>
        public void Write(SerializationStream stream, ISetting data)
        {
            Write(stream, data as OnlineDataSetting);
        }
    }

}
