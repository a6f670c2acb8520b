/*
 * Rebuilds a GridProfilesSetting from a versioned binary stream. It reads a version number, then
 * fields that depend on the version, then arrays of profiles, group-profile maps and available
 * columns, and finally, for version 4 only, group settings. Each column read here is merged with
 * the matching default column, so its edit, search, filter and name flags come from the defaults.
 * Sensor columns whose sensor type the SensorManager does not know are dropped. Reads are
 * positional, so the order of the calls below defines the format and must match what was written.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    /// <summary>
    /// Deserializator of GridProfilesSetting.
    /// </summary>
    public sealed class GridProfilesSettingReader : Scout.Infrastructure.Serialization.ICustomReader<GridProfilesSetting>
    {
        /// <summary>
        /// Deserializator.
        /// </summary>
        public GridProfilesSetting Read(DeserializationStream stream)
        {
            // Only versions 1 through 4 are accepted; 0 or any higher number throws before
            // anything else is read.
            int version = stream.ReadInt32();
            if (version < 1 || version > 4)
                throw new SerializationException();

            GridProfilesSetting settings = new GridProfilesSetting();

            // Only version 4 stores the selected group id, as a nullable Guid placed directly
            // after the version.
            if (version == 4)
                settings.SelectedGroupId = stream.ReadNullable(stream.ReadGuid);

            if (version == 2)
                stream.ReadString(); // value stored only by version 2 is skipped

            // Add reading of default profile's columns.
            GridColumnOption[] defaultColumns = GridProfilesDefColsProvider.CreateDefaultProfileColumns();

            // The default column set is built once and shared by every profile's column reads. A
            // null or empty array leaves the Profiles that the new setting already holds.
            var profiles = stream.ReadArray(s => ReadProfile(s, defaultColumns));
            if (profiles != null && profiles.Length > 0)
                settings.Profiles = profiles;

            var groupProfileMaps = stream.ReadArray(ReadProfileMap);
            if (groupProfileMaps != null)
                settings.GroupProfileMaps = groupProfileMaps;

            // Columns are filtered the same way as inside a profile: null entries go, and a sensor
            // column stays only if SensorManager returns info for its sensor type.
            var columns = stream.ReadArray(s => ReadColumn(s, defaultColumns));
            if (columns != null)
            {
                List<GridColumnOption> filtered = new List<GridColumnOption>(columns.Length);
                foreach (var column in columns)
                {
                    if (column != null && (!column.IsSensorColumn || (SensorManager.Instance.GetSensorInfo(column.SensorType) != null)))
                        filtered.Add(column);
                }
                settings.SensorAvailableColumns = filtered.ToArray();
                // Order is renumbered from zero after filtering. If the stream held three columns
                // and the middle one's sensor is unknown, the remaining two get Order 0 and 1
                // rather than 0 and 2.
                int count = 0;
                foreach (var column in settings.SensorAvailableColumns)
                {
                    column.Order = count;
                    count++;
                }
            }
            // GroupSettings were introduced only in the new one version of the settings so there is only new and positive variant here
            if (version == 4)
            {
                settings.GroupSettings = stream.ReadArray(ReadGroupSettings);
            }
            else // we don't want null here
            {
                settings.GroupSettings = new GridGroupSettings[0];
            }
            return settings;
        }

        /// <summary>
        /// Reads a profile's id, name and columns, then filters the columns like the
        /// available-columns list. Unlike that list, the stored Order values are kept and not
        /// renumbered.
        /// </summary>
        private GridProfile ReadProfile(DeserializationStream stream, IEnumerable<GridColumnOption> defaultColumns)
        {
            var id = stream.ReadGuid();
            var name = stream.ReadString();
            var columns = stream.ReadArray(s => ReadColumn(s, defaultColumns));
            List<GridColumnOption> filtered = new List<GridColumnOption>(columns.Length);
            foreach (var column in columns)
            {
                if (column != null && (!column.IsSensorColumn || (SensorManager.Instance.GetSensorInfo(column.SensorType) != null)))
                    filtered.Add(column);
            }

            return new GridProfile(id, name, filtered.ToArray());
        }

        private GridGroupProfileMap ReadProfileMap(DeserializationStream stream)
        {
            var profileId = stream.ReadGuid();
            var groupProfileId = stream.ReadGuid();

            return new GridGroupProfileMap(profileId, groupProfileId);
        }

        /// <summary>
        /// Reads ten fields in a fixed order: two edit flags, property name, content mode, header,
        /// header mode, order, sensor index, sensor type as UInt16, and width.
        /// </summary>
        private GridColumnOption ReadColumn(DeserializationStream stream, IEnumerable<GridColumnOption> defaultColumns)
        {
            var canUserChangeContent = stream.ReadBoolean();
            var canUserChangeHeader = stream.ReadBoolean();

            var propertyName = stream.ReadString();
            var contentDisplayMode = (GridDisplayMode)stream.ReadInt32();
            var header = stream.ReadString();
            var headerDisplayMode = (GridDisplayMode)stream.ReadInt32();
            var order = stream.ReadInt32();
            var sensorIndex = stream.ReadInt32();
            var sensorType = (SensorType)stream.ReadUInt16();
            var width = stream.ReadDouble();

            // Configure the column option
            var column = (int)sensorType > 0 && sensorIndex >= 0
                ? new GridColumnOption(propertyName, sensorType, sensorIndex)
                : new GridColumnOption(propertyName);

            column.CanUserEditContent = canUserChangeContent;
            column.CanUserEditHeader = canUserChangeHeader;
            column.ContentDisplayMode = contentDisplayMode;
            column.Header = header;
            column.HeaderDisplayMode = headerDisplayMode;
            column.Order = order;
            column.Width = width;

            // Take edit, search, filter and name settings from the default column.
            var organiserDefaultColumn = (defaultColumns != null ? defaultColumns.FirstOrDefault(c => c.ColumnId == column.ColumnId) : null);
            // When a default column has the same ColumnId, the edit flags just read from the
            // stream are overwritten. Columns with no default keep their stored flags and name.
            if (organiserDefaultColumn != null)
            {
                column.CanUserEditContent = organiserDefaultColumn.CanUserEditContent;
                column.CanUserEditHeader = organiserDefaultColumn.CanUserEditHeader;
                column.CanUserSearch = organiserDefaultColumn.CanUserSearch;
                column.CanUserFilter = organiserDefaultColumn.CanUserFilter;
                column.Name = organiserDefaultColumn.Name;
            }
           
            return column;
        }

        private GridGroupSettings ReadGroupSettings(DeserializationStream stream)
        {
            var groupProfileId = stream.ReadGuid();
            // The autorefresh interval is a nullable TimeSpan, so a group can have no interval at
            // all.
            var autorefresh = stream.ReadNullable(stream.ReadTimeSpan);

            return new GridGroupSettings(groupProfileId, autorefresh);
        }
    }
}
