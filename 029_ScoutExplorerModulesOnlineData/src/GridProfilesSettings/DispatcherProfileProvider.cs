/*
 * Builds the built-in dispatcher grid profile. CreateProfile combines a fixed profile id, a
 * display name from resources and a new list of columns. The columns cover activity, group events,
 * unit state and status, fuel and engine sensors, location and satellite count. All of them are
 * created anew on every call. After the list is built, each column's Order is set from its
 * position in the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class DispatcherProfileProvider : IProfileProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GridProfile CreateProfile()
        {
            // Each call returns a new profile with new column objects.
            return new GridProfile(ProfileId, DefaultName, CreateDispatcherProfileColumns());
        }

		public Guid ProfileId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return GridProfileIds.DispatcherProfileId; }
		}

		public string DefaultName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Properties.Resources.GridColumnsEditor_DispatcherProfileName; }
		}

		/// <summary>
		/// Names the column from the sensor type and number; for example, Fuel1 with 1 gives "Fuel1
		/// 1". The column gets width -1 and allows filtering. A null header is passed through
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static ColumnOption CreateSensorColumn(Plugins.Core.Sensors.SensorType sensorType, int number, string header = null)
		{
			return new ColumnOption(String.Format("{0} {1}", sensorType, number), sensorType, number)
			{
				Width = -1,
				Header = header,
				CanUserFilter = true
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static ColumnOption[] CreateDispatcherProfileColumns()
		{
			// Every non-sensor column here uses width -1, shows content in Disabled mode, allows
			// header editing and forbids content editing. Only the search and filter flags and the
			// header display mode differ between them.
			var columns = new List<ColumnOption>
			{
				new ColumnOption(GridColumnIds.IsActive)
				{
					Width = -1,
					HeaderDisplayMode = DisplayMode.Icon,
					ContentDisplayMode = DisplayMode.Disabled,
					CanUserEditHeader = true,
					CanUserEditContent = false,
					CanUserSearch = false,
					CanUserFilter = false
				},
				new ColumnOption(GridColumnIds.HasGroupEvents)
				{
					Width = -1,
					HeaderDisplayMode = DisplayMode.Icon,
					ContentDisplayMode = DisplayMode.Disabled,
					CanUserEditHeader = true,
					CanUserEditContent = false,
					CanUserSearch = false,
					CanUserFilter = false
				},
				new ColumnOption(GridColumnIds.UnitState)
				{
					Width = -1,
					HeaderDisplayMode = DisplayMode.TextAndIcon,
					ContentDisplayMode = DisplayMode.Disabled,
					CanUserEditHeader = true,
					CanUserEditContent = false,
					CanUserSearch = false,
					CanUserFilter = true
				},
				new ColumnOption(GridColumnIds.State)
				{
					Width = -1,
					HeaderDisplayMode = DisplayMode.Icon,
					ContentDisplayMode = DisplayMode.Disabled,
					CanUserEditHeader = true,
					CanUserEditContent = false,
					CanUserSearch = true,
					CanUserFilter = true
				},
				new ColumnOption(GridColumnIds.UnitStatus)
				{
					Width = -1,
					HeaderDisplayMode = DisplayMode.TextAndIcon,
					ContentDisplayMode = DisplayMode.Disabled,
					CanUserEditHeader = true,
					CanUserEditContent = false,
					CanUserSearch = true,
					CanUserFilter = true
				},
				new ColumnOption(GridColumnIds.StateFormatted)
				{
					Width = -1,
					HeaderDisplayMode = DisplayMode.Icon,
					ContentDisplayMode = DisplayMode.Disabled,
					CanUserEditHeader = true,
					CanUserEditContent = false,
					CanUserSearch = false,
					CanUserFilter = true
				},
				CreateSensorColumn(Plugins.Core.Sensors.SensorType.Fuel1, 1, Properties.Resources.GridColumnsEditor_Dispatcher_FuelColumnHeader),
				CreateSensorColumn(Plugins.Core.Sensors.SensorType.Engine, 1, Properties.Resources.GridColumnsEditor_Dispatcher_EngineColumnHeader),
				new ColumnOption(GridColumnIds.Location)
				{
					Width = -1,
					HeaderDisplayMode = DisplayMode.TextAndIcon,
					ContentDisplayMode = DisplayMode.Disabled,
					CanUserEditHeader = true,
					CanUserEditContent = false,
					CanUserSearch = true,
					CanUserFilter = true
				},
				new ColumnOption(GridColumnIds.SatellitesCount)
				{
					Width = -1,
					HeaderDisplayMode = DisplayMode.Icon,
					ContentDisplayMode = DisplayMode.Disabled,
					CanUserEditHeader = true,
					CanUserEditContent = false,
					CanUserSearch = true,
					CanUserFilter = true
				}
			};
			// Order follows list position, so IsActive gets 0 and SatellitesCount gets 9. Moving
			// an entry in the initializer changes the column order.
			for (var order = 0; order < columns.Count; order++)
			{
				columns[order].Order = order;
			}
			return columns.ToArray();
		}
    }
}
