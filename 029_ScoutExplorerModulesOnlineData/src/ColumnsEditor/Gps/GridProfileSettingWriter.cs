/*
 * Writes a grid profile settings object to a serialization stream as a fixed sequence of fields:
 * the version number, the optional selected group, then four arrays of profiles, group-to-profile
 * maps, sensor columns and per-group settings. The ISetting overload casts its argument and passes
 * it to the typed overload. The typed overload hands each array element to a private writer for
 * that item type. Profiles and the sensor column list both go through one column writer, so their
 * column records share the same field layout.
 */
namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps
{
    using System.Linq;
    using System.Runtime.CompilerServices;

    using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
    using Scout.Infrastructure.Client.Settings;
    using Scout.Infrastructure.Serialization;

    /// <summary>
    /// Serializes <see cref="Scout.Explorer.Modules.OnlineData.GridProfilesSettings.GridProfilesSetting"/> instances.
    /// </summary>
    public sealed class GridProfileSettingWriter : ICustomWriter<GridProfilesSetting>, ICustomWriter<ISetting>
    {
        /// <summary>
        /// The current <see cref="GridProfilesSetting"/> version.
        /// </summary>
        public const int Version = 4;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SerializationStream stream, GridProfilesSetting settings)
        {
            // Written before any data, so the stored bytes carry the layout version, currently 4.
            stream.Write(Version);
            stream.WriteNullable(settings.SelectedGroupId, stream.Write);
            // A null collection is written as an empty array, so all four arrays always appear, in
            // this order.
            stream.WriteArray(settings.Profiles ?? new GridProfile[0], this.WriteProfile);
            stream.WriteArray(settings.GroupProfileMaps ?? new GroupProfileMap[0], this.WriteGroupProfileMap);
            stream.WriteArray(settings.SensorAvailableColumns ?? new ColumnOption[0], this.WriteColumn);
            stream.WriteArray(settings.GroupSettings ?? new GridGroupSettings[0], this.WriteGroupSettings);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(SerializationStream stream, ISetting data)
        {
            // Casts the general setting to the concrete type and reuses the typed writer.
            this.Write(stream, data as GridProfilesSetting);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteProfile(SerializationStream stream, GridProfile profile)
        {
            stream.Write(profile.Id);
            stream.Write(profile.Name);
            stream.WriteArray(profile.SelectedColumns, this.WriteColumn);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteGroupProfileMap(SerializationStream stream, GroupProfileMap profileMap)
        {
            stream.Write(profileMap.GroupId);
            stream.Write(profileMap.ProfileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteColumn(SerializationStream stream, ColumnOption option)
        {
            stream.Write(option.CanUserEditContent);
            stream.Write(option.CanUserEditHeader);
            stream.Write(option.ColumnId);
            stream.Write((int)option.ContentDisplayMode);
            stream.Write(option.Header);
            stream.Write((int)option.HeaderDisplayMode);
            stream.Write(option.Order);
            // Both sensor fields are always written, so every column record has the same fields in
            // the same order; non-sensor columns store -1 and 0 instead.
            if (option.IsSensorColumn)
            {
                stream.Write(option.SensorNumber);
                stream.Write((ushort)option.SensorType);
            }
            else
            {
                stream.Write(-1);
                stream.Write((ushort)0);
            }

            stream.Write(option.Width);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteGroupSettings(SerializationStream stream, GridGroupSettings groupSettings)
        {
            stream.Write(groupSettings.GroupId);
            stream.WriteNullable(groupSettings.AutoUpdatePeriod, stream.Write);
        }
    }
}
