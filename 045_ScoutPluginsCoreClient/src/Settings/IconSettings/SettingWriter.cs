/*
 * Serializes an IconsSetting as a version header followed by four arrays, each written by
 * WriteArray with a per-element helper. SettingReader consumes exactly this sequence. The ISetting
 * overload lets the writer be used where only the base setting type is known.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Settings.IconSettings
{
    /// <summary>
    /// Enables serialization for the <see cref="IconsSetting"/>.
    /// </summary>
    public sealed class SettingWriter : ICustomWriter<IconsSetting>, ICustomWriter<ISetting>
    {
        /// <summary>
        /// Current version of serialization logic.
        /// </summary>
        public const int Version = 1;

        /// <summary>
        /// Serializes the specified data to the <paramref name="stream"/>.
        /// </summary>
        public void Write(SerializationStream stream, IconsSetting settings)
        {
            // The version goes first so the reader can reject other layouts; the reader compares
            // it against the literal 1, not this constant.
            stream.Write(Version);

            // This array order is the order SettingReader reads them in; reordering either side
            // misaligns every later field.
            stream.WriteArray(settings.CustomIcons, WriteCustomIcons);
            stream.WriteArray(settings.UnitIconSetsMaps, WriteUnitIconSetsMaps);
            stream.WriteArray(settings.GroupIconSetMaps, WriteGroupIconSetMaps);
            stream.WriteArray(settings.UnitIconSets, WriteUnitIconSets);
        }

        /// <inheritdoc />
        public void Write(SerializationStream stream, ISetting data)
        {
            // Narrows with as, so data of any other type reaches the typed overload as null.
            Write(stream, data as IconsSetting);
        }

        private static void WriteCustomIcons(SerializationStream stream, IconSetting item)
        {
            // The image bytes are written element by element through stream.Write, then width and
            // height as doubles.
            stream.WriteArray(item.Image, stream.Write);
            stream.Write(item.Width);
            stream.Write(item.Height);
        }

        private void WriteUnitIconSetsMaps(SerializationStream stream, UnitIconSetMap item)
        {
            // Writes the Int32 unit id first, then the Guid set id, matching ReadUnitIconSetsMap.
            stream.Write(item.UnitId);
            stream.Write(item.UnitIconSetId);
        }

        private static void WriteGroupIconSetMaps(SerializationStream stream, GroupIconSetMap item)
        {
            stream.Write(item.GroupId);
            stream.Write(item.UnitIconSetId);
        }

        private static void WriteUnitIconSets(SerializationStream stream, UnitIconSetSetting item)
        {
            // The field order must match ReadUnitIconSetSetting: Id, Name, then the moving,
            // moving-selected, stopped and stopped-selected icons.
            stream.Write(item.Id);
            stream.Write(item.Name);
            stream.Write(item.MovingIcon);
            stream.Write(item.MovingSelectedIcon);
            stream.Write(item.StoppedIcon);
            stream.Write(item.StoppedSelectedIcon);
        }
    }
}
