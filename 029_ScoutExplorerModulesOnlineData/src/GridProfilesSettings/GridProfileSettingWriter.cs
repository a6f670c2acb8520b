/*
 * Serializes a GridProfilesSetting to a SerializationStream as a fixed sequence: the version
 * number, the optional selected group id, then arrays of profiles, group-to-profile maps, sensor
 * column options and per-group settings. Each element goes through a private writer, and profile
 * columns and sensor columns share the same column writer. The ISetting entry point casts its
 * argument and forwards to the typed overload.
 */
using System;
using System.Linq;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public sealed class GridProfileSettingWriter : ICustomWriter<GridProfilesSetting>, ICustomWriter<ISetting>
    {
        #region Public fields

        /// <summary>
        /// Written first, ahead of all other data.
        /// </summary>
        public const int Version = 4;

        #endregion Public fields

        #region Public methods

        public void Write(SerializationStream stream, GridProfilesSetting settings)
        {
            stream.Write(Version);
            stream.WriteNullable(settings.SelectedGroupId, stream.Write);
            // Null collections are passed as empty arrays rather than as null.
            stream.WriteArray(settings.Profiles ?? new GridProfile[0], WriteProfile);
            stream.WriteArray(settings.GroupProfileMaps ?? new GridGroupProfileMap[0], WriteGroupProfileMap);

            stream.WriteArray(settings.SensorAvailableColumns ?? new GridColumnOption[0], WriteColumn);
            stream.WriteArray(settings.GroupSettings ?? new GridGroupSettings[0], WriteGroupSettings);
        }

        #endregion Public methods

        #region Private methods

        private void WriteProfile(SerializationStream stream, GridProfile profile)
        {
            stream.Write(profile.Id);
            stream.Write(profile.Name);

            stream.WriteArray(profile.SelectedColumns, WriteColumn);
        }

        private void WriteGroupProfileMap(SerializationStream stream, GridGroupProfileMap profileMap)
        {
            stream.Write(profileMap.GroupId);
            stream.Write(profileMap.ProfileId);
        }

        /// <summary>
        /// The order of these writes is the stored layout of one column record, so reordering them
        /// changes the format.
        /// </summary>
        private void WriteColumn(SerializationStream stream, GridColumnOption option)
        {
            stream.Write(option.CanUserEditContent);
            stream.Write(option.CanUserEditHeader);
            stream.Write(option.ColumnId);
            stream.Write((int)option.ContentDisplayMode);
            stream.Write(option.Header);
            stream.Write((int)option.HeaderDisplayMode);
            stream.Write(option.Order);
            // Non-sensor columns still write both sensor fields, as -1 and 0, so every column
            // record has the same field sequence and Width always comes last.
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

        private void WriteGroupSettings(SerializationStream stream, GridGroupSettings groupSettings)
        {
            stream.Write(groupSettings.GroupId);
            // The auto-update period is optional and goes through WriteNullable, like the selected
            // group id.
            stream.WriteNullable(groupSettings.AutoUpdatePeriod, stream.Write);
        }

        public void Write(SerializationStream stream, ISetting data)
        {
            // The `as` cast passes null for any setting that is not a GridProfilesSetting.
            Write(stream, data as GridProfilesSetting);
        }

        #endregion Private methods
    }
}
