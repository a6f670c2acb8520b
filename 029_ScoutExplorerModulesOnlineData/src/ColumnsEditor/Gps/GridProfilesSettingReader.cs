/*
 * Rebuilds a GridProfilesSetting from a versioned binary stream. Read checks the leading version
 * number, then reads in a fixed order: the selected group id (version 4 only), a skipped string
 * (version 2 only), the profiles, the group-to-profile maps, the available columns and, in version
 * 4, the per-group settings. ReadProfile and ReadColumn share one list of default columns, built
 * once per Read call, which overrides the flags and names of stored columns with matching ids.
 * Sensor columns whose sensor type SensorManager does not know are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
using Scout.Infrastructure.Serialization;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps
{
	public sealed class GridProfilesSettingReader : ICustomReader<GridProfilesSetting>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GridProfilesSetting Read(DeserializationStream stream)
		{
            var version = stream.ReadInt32();
			// Only versions 1 to 4 are accepted. A value such as 0 or 5 throws
			// SerializationException before anything else is read.
			if (version <= 0 || version > 4)
            {
				throw new SerializationException();
            }
			var gridProfilesSetting = new GridProfilesSetting();

			if (version == 4)
			{
				gridProfilesSetting.SelectedGroupId = stream.ReadNullable(stream.ReadGuid);
			}

			// Version 2 holds an extra string at this point. It is read and discarded so that the
			// fields after it line up.
			if (version == 2)
			{
			    stream.ReadString();
			}

            // Built once and passed to every ReadColumn call, so the defaults apply to both
            // profile columns and available columns.
            var defaultColumns = GridProfilesDefColsProvider.CreateDefaultProfileColumns();
			var profiles = stream.ReadArray(s => ReadProfile(s, defaultColumns));
			// A null or empty profile array leaves Profiles as the constructor set them instead of
			// replacing them.
			if (profiles != null && profiles.Length != 0)
			{
				gridProfilesSetting.Profiles = profiles;
			}

            var gpMaps = stream.ReadArray(ReadProfileMap);
            if (gpMaps != null)
            {
                gridProfilesSetting.GroupProfileMaps = gpMaps;
            }

            var columns = stream.ReadArray(s => ReadColumn(s, defaultColumns));
            if (columns != null)
            {
				var gridAvailableSensorColumnsList = new List<ColumnOption>(columns.Length);
	            foreach (var c in columns)
	            {
		            // Keeps a column only if it is non-null and either is not a sensor column or
		            // has a sensor type known to SensorManager.
		            if (c != null && (!c.IsSensorColumn || Plugins.Core.Sensors.SensorManager.Instance.GetSensorInfo(c.SensorType) != null))
		            {
			            gridAvailableSensorColumnsList.Add(c);
		            }
	            }

	            gridProfilesSetting.SensorAvailableColumns = gridAvailableSensorColumnsList.ToArray();

	            // Order is renumbered densely after filtering. For example, stored orders 0, 1, 2
	            // with column 1 dropped become 0 and 1.
	            int order = 0;
	            foreach (var c in gridProfilesSetting.SensorAvailableColumns)
	            {
		            c.Order = order;
		            order++;
	            }
            }

			// Older versions store no group settings, so an empty array keeps GroupSettings
			// non-null.
			if (version == 4)
			{
				gridProfilesSetting.GroupSettings = stream.ReadArray(ReadGroupSettings);
			}
			else
			{
				gridProfilesSetting.GroupSettings = new GridGroupSettings[0];
			}

			return gridProfilesSetting;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private GridProfile ReadProfile(DeserializationStream stream, IEnumerable<ColumnOption> defaultColumns)
		{
			var id = stream.ReadGuid();
			var name = stream.ReadString();
			var columns = stream.ReadArray(s => ReadColumn(s, defaultColumns));
			var validColumns = new List<ColumnOption>(columns.Length);
			// Applies the same filter as Read, but the kept columns keep their stored Order here.
			foreach (var c in columns)
			{
				if (c != null && (!c.IsSensorColumn || Plugins.Core.Sensors.SensorManager.Instance.GetSensorInfo(c.SensorType) != null))
				{
					validColumns.Add(c);
				}
			}
			return new GridProfile(id, name, validColumns.ToArray());
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GroupProfileMap ReadProfileMap(DeserializationStream stream)
        {
            var groupId = stream.ReadGuid();
            var profileId = stream.ReadGuid();
            return new GroupProfileMap(groupId, profileId);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ColumnOption ReadColumn(DeserializationStream stream, IEnumerable<ColumnOption> defaultColumns)
		{
			// The fields must be read in exactly this order, because the stream holds no field
			// markers.
			var canUserEditContent = stream.ReadBoolean();
			var canUserEditHeader = stream.ReadBoolean();
			var name = stream.ReadString();
			var contentDisplayMode = (DisplayMode)stream.ReadInt32();
			var header = stream.ReadString();
			var headerDisplayMode = (DisplayMode)stream.ReadInt32();
			var order = stream.ReadInt32();
			var number = stream.ReadInt32();
			var sensorType = (Plugins.Core.Sensors.SensorType) stream.ReadUInt16();
			var width = stream.ReadDouble();

			ColumnOption column;
			// Only a positive sensor type together with a non-negative number makes a sensor
			// column. For example, type 0 or number -1 yields a plain named column.
			if (sensorType > 0 && number >= 0)
			{
				column = new ColumnOption(name, sensorType, number);
			}
			else
			{
				column = new ColumnOption(name);
			}
			column.CanUserEditContent = canUserEditContent;
			column.CanUserEditHeader = canUserEditHeader;
			column.ContentDisplayMode = contentDisplayMode;
			column.Header = header;
			column.HeaderDisplayMode = headerDisplayMode;
			column.Order = order;			
			column.Width = width;

			// A default column with the same ColumnId overrides the stored edit flags and name,
			// and supplies the search and filter flags that the stream does not hold. Header,
			// display modes, order and width stay as stored.
			var defaultColumn = defaultColumns != null ? defaultColumns.FirstOrDefault(c => c.ColumnId == column.ColumnId) : null;
			if (defaultColumn != null)
			{
				column.CanUserEditContent = defaultColumn.CanUserEditContent;
				column.CanUserEditHeader = defaultColumn.CanUserEditHeader;				
				column.CanUserSearch = defaultColumn.CanUserSearch;
				column.CanUserFilter = defaultColumn.CanUserFilter;
				column.Name = defaultColumn.Name;
			}

			return column;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private GridGroupSettings ReadGroupSettings(DeserializationStream stream)
		{
			Guid groupId = stream.ReadGuid();	
			// The command interval may be absent, which gives a null TimeSpan.
			TimeSpan? commandInterval =  stream.ReadNullable(stream.ReadTimeSpan);
			return new GridGroupSettings(groupId, commandInterval);
		}
	}
}
