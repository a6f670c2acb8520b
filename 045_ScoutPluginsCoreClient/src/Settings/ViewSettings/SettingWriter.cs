using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Settings.ViewSettings
{
    /// <summary>
    ///  Enables serialization for the <see cref="ViewSetting"/>.
    /// </summary>
    public sealed class SettingWriter : ICustomWriter<ViewSetting>, ICustomWriter<ISetting>
    {
        /// <summary>
        /// Current version of serialization logic.
        /// </summary>
        public const int Version = 1;

        /// <summary>
        /// Serializes the specified data to the <paramref name="stream"/>.
        /// </summary>
        public void Write(SerializationStream stream, ViewSetting settings)
        {
            // The version goes first so SettingReader can reject other layouts. Changing the field
            // list or order needs a new version number and a reader that accepts it.
            stream.Write(Version);

            // This sequence of eight values is the whole format. SettingReader reads them back in
            // exactly this order, with no names or lengths in between.
            stream.Write(settings.IsSpeedPrecision);
            stream.Write(settings.HideUnitsAfterTrackShowed);
            stream.Write(settings.IsUnitsGroupingEnabled);
            stream.Write(settings.GroupingMinUnitsCount);

            stream.Write(settings.IsUnitsLayerAnimated);
            stream.Write(settings.MaximalAnimationIntervalSeconds);
            stream.Write(settings.OnlineDataRequestIntervalSeconds);
            stream.Write(settings.IconsGlobalScale);
        }

        /// <inheritdoc />
        public void Write(SerializationStream stream, ISetting data)
        {
            // Lets this writer act as the ISetting writer by forwarding to the ViewSetting
            // overload.
            Write(stream, data as ViewSetting);
        }
    }
}
