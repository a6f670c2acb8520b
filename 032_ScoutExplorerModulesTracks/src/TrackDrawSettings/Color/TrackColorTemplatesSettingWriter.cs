/*
 * Serializes a TrackColorTemplatesSetting as version 1. The ISetting overload casts with as, so a
 * setting of any other type reaches the typed overload as null. The typed overload lets the stream
 * helper write the nullable, versioned wrapper and call WriteTrackColorTemplatesSetting for the
 * body: the default template id, then the templates array, with WriteTemplate writing each
 * template in the order the reader expects.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color
{
    /// <summary>
    /// <see cref="ICustomWriter{T}"/> for color settings templates
    /// </summary>
    public class TrackColorTemplatesSettingWriter : ICustomWriter<TrackColorTemplatesSetting>, ICustomWriter<ISetting>
	{
        /// <summary>
        /// Current version
        /// </summary>
        public const byte Version = 1;

        #region ICustomWriter<in T> Members
        public void Write(SerializationStream stream, ISetting data)
        {
            Write(stream, data as TrackColorTemplatesSetting);
        }

        public void Write(SerializationStream stream, TrackColorTemplatesSetting data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteTrackColorTemplatesSetting);
        }
        #endregion

        #region Private Methods

        private static void WriteTrackColorTemplatesSetting(SerializationStream stream, TrackColorTemplatesSetting data)
        {
            stream.Write(data.DefaultTemplateId);
            stream.WriteArray(data.Templates, WriteTemplate);
        }

        private static void WriteTemplate(SerializationStream stream, TrackColorSettingsTemplate data)
        {
            stream.Write(data.Id);
            stream.Write(data.Name);

            stream.Write(data.LowSpeedTrackLineColor);
            stream.Write(data.MediumSpeedTrackLineColor);
            stream.Write(data.HighSpeedTrackLineColor);
            stream.Write(data.UltraHighSpeedTrackLineColor);

            var uLowSpeedLimit = data.LowSpeedLimit;
            var uMediumSpeedLimit = data.MediumSpeedLimit;
            var uHighSpeedLimit = data.HighSpeedLimit;

            // In the default unchecked context these casts keep the low 16 bits. So 110 is written
            // as 110, but 70000 would be written as 4464 and -1 as 65535.
            stream.Write((ushort)uLowSpeedLimit);
            stream.Write((ushort)uMediumSpeedLimit);
            stream.Write((ushort)uHighSpeedLimit);
        }
        #endregion
    }
}
