/*
 * Builds the default column layout for the dispatcher grid profile in the same way as the
 * diagnostics provider. It combines a fixed id, a localized name and a freshly built column array.
 * Eight metadata columns are mixed with fuel and engine sensor columns, and Order follows list
 * position.
 */
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Globalization;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Sensors;
using System;
using System.Collections.Generic;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GridDispatcherProfileProvider : IGridProfileProvider
    {
        /// <summary>
        /// Each call creates new column objects through CreateDispatcherProfileColumns.
        /// </summary>
        public GridProfile CreateProfile()
        {
            return new GridProfile(ProfileId, DefaultName, CreateDispatcherProfileColumns());
        }

        public Guid ProfileId
        {
            get { return GridProfileIds.DispatcherProfileId; }
        }

        public string DefaultName
        {
            get { return Resources.GridColumnsEditor_DispatcherProfileName; }
        }

        /// <summary>
        /// The key follows the "_sensor{type}{number}" scheme, so SensorType.Fuel with 1 gives
        /// "_sensorFuel1". Header is null unless passed, and the remaining options keep their
        /// defaults.
        /// </summary>
        private static GridColumnOption CreateSensorColumn(SensorType sensorType, int number, string header = null)
        {
            
            return new GridColumnOption(string.Format("_sensor{0}{1}", sensorType, number), sensorType, number)
            {
                Width = -1,
                Header = header,
                CanUserFilter = true
            };
        }

        private static GridColumnOption[] CreateDispatcherProfileColumns()
        {
            // Sensor columns sit between ACCOUNT and POS_AGE, which places them at Orders 6 and 7.
            // LICNO, PLATE and POS_AGE use the Content header mode, TIME and EDIT permit neither
            // search nor filter, and content is never editable.
            var list = new List<GridColumnOption>
            {
                new GridColumnOption(MetaInfo.COLUMN_TIME){Width = -1, HeaderDisplayMode = GridDisplayMode.Header, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = false},

                new GridColumnOption(MetaInfo.COLUMN_EDIT){Width = -1, HeaderDisplayMode = GridDisplayMode.Header, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = false},

                new GridColumnOption(MetaInfo.COLUMN_LICNO){Width = -1, HeaderDisplayMode = GridDisplayMode.Content, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = true},
                new GridColumnOption(MetaInfo.COLUMN_IGNITION){Width = -1, HeaderDisplayMode = GridDisplayMode.Header, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = true, CanUserFilter = true},
                new GridColumnOption(MetaInfo.COLUMN_PLATE){Width = -1, HeaderDisplayMode = GridDisplayMode.Content, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = true, CanUserFilter = true},

                new GridColumnOption(MetaInfo.COLUMN_ACCOUNT){Width = -1, HeaderDisplayMode = GridDisplayMode.Header, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = false, CanUserFilter = true},

                CreateSensorColumn(SensorType.Fuel, 1, Resources.GridColumnsEditor_Dispatcher_FuelColumnHeader),
                CreateSensorColumn(SensorType.EngineOverall, 1, Resources.GridColumnsEditor_Dispatcher_EngineColumnHeader),

                new GridColumnOption(MetaInfo.COLUMN_POS_AGE){Width = -1, HeaderDisplayMode = GridDisplayMode.Content, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = true, CanUserFilter = true},

                new GridColumnOption(MetaInfo.COLUMN_CEMETERY_DISTANCE){Width = -1, HeaderDisplayMode = GridDisplayMode.Header, ContentDisplayMode = GridDisplayMode.Visible, CanUserEditHeader = true, CanUserEditContent = false, CanUserSearch = true, CanUserFilter = true},
            };

            // Assigns Orders 0 to 9 across the ten columns, starting with TIME at 0 and ending
            // with CEMETERY_DISTANCE at 9.
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Order = i;
            }

            return list.ToArray();
        }
    }
}
