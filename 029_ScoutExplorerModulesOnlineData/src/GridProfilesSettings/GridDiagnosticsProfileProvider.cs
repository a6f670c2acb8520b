/*
 * Builds the default column layout for the diagnostics grid profile. CreateProfile pairs the fixed
 * id from GridProfileIds and a localized name with a new array of column options. The array holds
 * twelve metadata columns followed by two power sensor columns. Each column's Order is set from
 * its position in the list, so the initializer's sequence is the display sequence. Every call
 * builds new GridColumnOption objects, so changing one returned profile's columns does not affect
 * columns from a later call.
 */
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Globalization;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Sensors;
using System;
using System.Collections.Generic;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GridDiagnosticsProfileProvider : IGridProfileProvider
    {
        /// <summary>
        /// Runs the column builder on each call, so every profile gets its own column objects.
        /// </summary>
        public GridProfile CreateProfile()
        {
            return new GridProfile(ProfileId, DefaultName, CreateDiagnosticsProfileColumns());
        }

        /// <summary>
        /// Read from the static GridProfileIds field, so every instance and call yields the same
        /// Guid.
        /// </summary>
        public Guid ProfileId
        {
            get { return GridProfileIds.DiagnosticsProfileId; }
        }

        public string DefaultName
        {
            // Resolved from the module's resource strings on each read, so it follows whatever the
            // Resources class returns at that moment.
            get { return Resources.GridColumnsEditor_DiagnosticsProfileName; }
        }

        /// <summary>
        /// The column key is formed from the sensor type name and number; for example,
        /// SensorType.MainPower with 0 gives "_sensorMainPower0". The dispatcher provider uses the
        /// same key format. Header stays null when omitted. Only Width, Header and CanUserFilter
        /// are set here, so the other options keep their GridColumnOption defaults.
        /// </summary>
        private static GridColumnOption CreateSensorColumn(SensorType sensorType, int number, string header = null)
        {
            
            return new GridColumnOption(string.Format("_sensor{0}{1}",sensorType,number), sensorType, number)
            {
                Width = -1,
                Header = header,
                CanUserFilter = true
            };
        }

        private static GridColumnOption[] CreateDiagnosticsProfileColumns()
        {
            // Metadata columns set every display and permission flag explicitly. Content is never
            // user-editable, and the header is always editable. Only STASEL, PLATE, IGNITION and
            // POS_AGE allow searching, while EDIT and COLOR allow neither searching nor filtering.
            var list = new List<GridColumnOption>
            {
                new GridColumnOption(MetaInfo.COLUMN_EDIT){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = false},

                new GridColumnOption(MetaInfo.COLUMN_STASEL){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = true, CanUserFilter = true},
                new GridColumnOption(MetaInfo.COLUMN_DESC){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = true},

                new GridColumnOption(MetaInfo.COLUMN_LICNO){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = true},
                new GridColumnOption(MetaInfo.COLUMN_REGNO){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = true},
                new GridColumnOption(MetaInfo.COLUMN_PLATE){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = true, CanUserFilter = true},
                new GridColumnOption(MetaInfo.COLUMN_IGNITION){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = true, CanUserFilter = true},


                new GridColumnOption(MetaInfo.COLUMN_ACCOUNT){Width = -1, HeaderDisplayMode = GridDisplayMode.Header, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = true},
                new GridColumnOption(MetaInfo.COLUMN_COLOR){Width = -1, HeaderDisplayMode = GridDisplayMode.Header, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = false},
                new GridColumnOption(MetaInfo.COLUMN_TECH){Width = -1, HeaderDisplayMode = GridDisplayMode.Header, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = true},

                new GridColumnOption(MetaInfo.COLUMN_POS){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = true},
                new GridColumnOption(MetaInfo.COLUMN_POS_AGE){Width = -1, HeaderDisplayMode = GridDisplayMode.None, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = true, CanUserFilter = true},

                CreateSensorColumn(SensorType.MainPower, 0, Resources.GridColumnsEditor_Diagnostics_MainPowerColumnHeader),
                CreateSensorColumn(SensorType.BackupPower, 0, Resources.GridColumnsEditor_Diagnostics_BackupPowerColumnHeader),
            };

            // Numbers the fourteen columns by index, so EDIT gets 0 and the BackupPower sensor
            // column gets 13. Inserting an entry renumbers everything after it.
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Order = i;
            }

            return list.ToArray();
        }
    }
}
