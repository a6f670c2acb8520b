/*
 * Reads a ViewSetting written by the ViewSettings SettingWriter. It checks a version integer
 * against 1, then reads eight fields positionally in the order the writer emits them.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Settings.ViewSettings
{
    /// <summary>
    /// Enables deserialization for the <see cref="ViewSetting"/>.
    /// </summary>
    public sealed class SettingReader : ICustomReader<ViewSetting>
    {
        /// <summary>
        /// Deserializes the specified data from the <paramref name="stream"/>.
        /// </summary>
        public ViewSetting Read(DeserializationStream stream)
        {
            // Any version other than 1 throws SerializationException, so no field is read from an
            // unknown layout.
            if (stream.ReadInt32() != 1)
            {
                throw new SerializationException();
            }

            // Booleans and Int32 values are interleaved here; reading them in a different order
            // from the writer would mix flags with counts and intervals.
            return new ViewSetting
            {
                IsSpeedPrecision = stream.ReadBoolean(),
                HideUnitsAfterTrackShowed = stream.ReadBoolean(),
                IsUnitsGroupingEnabled = stream.ReadBoolean(),
                GroupingMinUnitsCount = stream.ReadInt32(),
                IsUnitsLayerAnimated = stream.ReadBoolean(),
                MaximalAnimationIntervalSeconds = stream.ReadInt32(),
                OnlineDataRequestIntervalSeconds = stream.ReadInt32(),
                IconsGlobalScale = stream.ReadInt32()
            };
        }
    }
}
