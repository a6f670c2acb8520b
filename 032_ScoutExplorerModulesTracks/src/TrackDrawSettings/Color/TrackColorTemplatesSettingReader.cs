/*
 * Rebuilds a TrackColorTemplatesSetting from a DeserializationStream. The stream helper handles
 * the nullable, versioned wrapper and passes the version byte to ReadTrackColorSettings, which
 * accepts only version 1. The version-1 layout is the default template Guid followed by an array
 * of templates, and ReadTrackColorTemplateV1 reads each template field by field. This order
 * mirrors TrackColorTemplatesSettingWriter and must stay in step with it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color
{
    /// <summary>
    /// <see cref="ICustomReader{T}"/> for color settings templates
    /// </summary>
    public partial class TrackColorTemplatesSettingReader : ICustomReader<TrackColorTemplatesSetting>
    {
        // {0} the setting type, {1} the version read; worded like the other readers' version errors.
        private const string VersionNotSupportedExceptionMessageFormat = "{0}, not supported version {1}";

        #region ICustomReader<out T> Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        TrackColorTemplatesSetting ICustomReader<TrackColorTemplatesSetting>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<TrackColorTemplatesSetting>(ReadTrackColorSettings);
        }
        #endregion

        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TrackColorTemplatesSetting ReadTrackColorSettings(DeserializationStream stream, byte version)
        {
            // Any other version raises SerializationException with a message naming the setting
            // type and the version read. For example, version 3 gives a message naming
            // TrackColorTemplatesSetting and 3.
            if (version == 1)
            {
                return ReadTrackColorSettingsV1(stream);
            }
            throw new SerializationException(string.Format(VersionNotSupportedExceptionMessageFormat, typeof(TrackColorTemplatesSetting), version));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TrackColorTemplatesSetting ReadTrackColorSettingsV1(DeserializationStream stream)
        {
            var templateGuid = stream.ReadGuid();
            // ReadArray is given ReadTrackColorTemplateV1 as its element reader. This is the
            // counterpart of WriteTemplate, which the writer passes to WriteArray.
            var templates = stream.ReadArray(ReadTrackColorTemplateV1);
            return new TrackColorTemplatesSetting { DefaultTemplateId = templateGuid, Templates = templates };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TrackColorSettingsTemplate ReadTrackColorTemplateV1(DeserializationStream stream)
        {
            var id = stream.ReadGuid();
            var name = stream.ReadString();

            // ReadColor reads each colour as four bytes in the order A, R, G, B, the same order
            // that the Write(Color) extension emits.
            var lowSpeedTrackLineColor = stream.ReadColor();
            var mediumSpeedTrackLineColor = stream.ReadColor();
            var highSpeedTrackLineColor = stream.ReadColor();
            var ultraHighSpeedTrackLineColor = stream.ReadColor();

            // The limits are stored as 16-bit unsigned values and widen to int without loss; a
            // stored 60 becomes a LowSpeedLimit of 60.
            var lowSpeedLimit = stream.ReadUInt16();
            var mediumSpeedLimit = stream.ReadUInt16();
            var highSpeedLimit = stream.ReadUInt16();
            return new TrackColorSettingsTemplate
            {
                Id = id,
                Name = name,
                LowSpeedTrackLineColor = lowSpeedTrackLineColor,
                MediumSpeedTrackLineColor = mediumSpeedTrackLineColor,
                HighSpeedTrackLineColor = highSpeedTrackLineColor,
                UltraHighSpeedTrackLineColor = ultraHighSpeedTrackLineColor,
                LowSpeedLimit = lowSpeedLimit,
                MediumSpeedLimit = mediumSpeedLimit,
                HighSpeedLimit = highSpeedLimit
            };
        }
        #endregion
    }
}
