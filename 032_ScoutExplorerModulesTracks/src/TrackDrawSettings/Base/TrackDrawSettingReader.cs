/*
 * Rebuilds a TrackDrawSetting from a DeserializationStream. The stream helper handles the
 * nullable, versioned wrapper and passes the stored version byte to ReadTrackDrawSetting. That
 * method accepts only version 1 and hands off to ReadTrackDrawSettingV1, which reads four booleans
 * in the order date, time, seconds, speed and then an ARGB colour.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Base
{
    /// <summary>
    /// <see cref="ICustomReader{T}"/> for track draw settings
    /// </summary>
    public partial class TrackDrawSettingReader : ICustomReader<TrackDrawSetting>
    {
        // {0} the setting type, {1} the version read; worded like the other readers' version errors.
        private const string VersionNotSupportedExceptionMessageFormat = "{0}, not supported version {1}";

        #region ICustomReader<out T> Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        TrackDrawSetting ICustomReader<TrackDrawSetting>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<TrackDrawSetting>(ReadTrackDrawSetting);
        }
        #endregion

        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TrackDrawSetting ReadTrackDrawSetting(DeserializationStream stream, byte version)
        {
            // Any version other than 1 raises SerializationException. For example, version 2 gives
            // a message naming the TrackDrawSetting type and the number 2.
            if (version == 1)
            {
                return ReadTrackDrawSettingV1(stream);
            }
            throw new SerializationException(string.Format(VersionNotSupportedExceptionMessageFormat, typeof(TrackDrawSetting), version));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TrackDrawSetting ReadTrackDrawSettingV1(DeserializationStream stream)
        {
            // The reads depend on order: swapping two of them would silently give one flag another
            // flag's stored value.
            bool isDateVisible = stream.ReadBoolean();
            bool isTimeVisible = stream.ReadBoolean();
            bool isSecondsVisible = stream.ReadBoolean();
            bool isSpeedVisible = stream.ReadBoolean();
            System.Windows.Media.Color trackLineColor = stream.ReadColor();
            return new TrackDrawSetting
            {
                IsDateVisible = isDateVisible,
                IsTimeVisible = isTimeVisible,
                IsSecondsVisible = isSecondsVisible,
                IsSpeedVisible = isSpeedVisible,
                TrackLineColor = trackLineColor
            };
        }
        #endregion
    }
}
