/*
 * Serializes IconsSetting to a SerializationStream. It writes a version number, then custom icons,
 * unit-to-set maps, group-to-set maps and icon sets, in that fixed order, each as an array with a
 * per-item callback. A reader must consume the fields in the same order. The ISetting overload
 * forwards to the typed one.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Settings.IconSettings
{
    public sealed class IconSettingWriter : ICustomWriter<IconsSetting>, ICustomWriter<ISetting>
    {
        #region Public methods

        /// <summary>
        /// Written ahead of all arrays, so a reader can tell layouts apart before reading them.
        /// </summary>
        public const int Version = 1;

        public void Write(SerializationStream stream, IconsSetting settings)
        {
            stream.Write(Version);
            stream.WriteArray(settings.CustomIcons, WriteCustomIcons);
            stream.WriteArray(settings.UnitIconSetsMaps, WriteUnitIconSetsMaps);
            stream.WriteArray(settings.GroupIconSetMaps, WriteGroupIconSetMaps);
            stream.WriteArray(settings.UnitIconSets, WriteUnitIconSets);
        }

        public void Write(SerializationStream stream, ISetting data)
        {
            Write(stream, data as IconsSetting);
        }

        #endregion

        #region Private methods

        private static void WriteCustomIcons(SerializationStream stream, IconSetting item)
        {
            // Each element of Image comes first, then the width and height the icon is shown at.
            stream.WriteArray(item.Image, stream.Write);
            stream.Write(item.Width);
            stream.Write(item.Height);
        }

        private void WriteUnitIconSetsMaps(SerializationStream stream, UnitIconSetMap item)
        {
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
            stream.Write(item.Id);
            stream.Write(item.Name);
            // The four icon fields are the integer indexes UnitIconSetHelper resolves: zero or
            // more picks a custom icon, a negative value picks a built-in one.
            stream.Write(item.MovingIcon);
            stream.Write(item.MovingSelectedIcon);
            stream.Write(item.StoppedIcon);
            stream.Write(item.StoppedSelectedIcon);
        }

        #endregion
    }
}
