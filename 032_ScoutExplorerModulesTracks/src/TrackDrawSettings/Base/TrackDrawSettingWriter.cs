/*
 * Serializes a track draw setting as a versioned, possibly null record holding four visibility
 * flags and the track line colour, through either the ISetting or the typed writer interface.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Base
{
    public class TrackDrawSettingWriter : ICustomWriter<TrackDrawSetting>, ICustomWriter<ISetting>
    {
        public const byte Version = 1;

        //-------------------------------------------------
        // WRITE

        //-------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SerializationStream stream, ISetting data)
        {
            // Any ISetting that is not a TrackDrawSetting reaches the typed overload as null.
            Write(stream, data as TrackDrawSetting);
        }

        //-------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SerializationStream stream, TrackDrawSetting data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteTrackColorTemplatesSetting);
        }

        //-------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteTrackColorTemplatesSetting(SerializationStream stream, TrackDrawSetting data)
        {
            // These five writes define the record layout tagged with Version; reordering or adding
            // fields changes what that version number describes.
            stream.Write(data.IsDateVisible);
            stream.Write(data.IsTimeVisible);
            stream.Write(data.IsSecondsVisible);
            stream.Write(data.IsSpeedVisible);
            stream.Write(data.TrackLineColor);
        }
    }
}
