/*
 * Builds the diagnostics grid profile: a fixed list of status, indicator and name columns followed
 * by two sensor columns for main and backup voltage, numbered in list order. CreateProfile pairs
 * that column set with the diagnostics profile id and a name from the resources. Each call
 * produces new column objects, so profiles handed out never share ColumnOption instances. The
 * private helpers are static and keep no state between calls.
 */
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class DiagnosticsProfileProvider : IProfileProvider
    {
        /// <summary>
        /// Width given to every column in this profile, both the fixed ones and the sensor ones;
        /// the provider sets no other width.
        /// </summary>
        private const double AutoColumnWidth = -1d;

        #region Private methods

        /// <summary>
        /// Makes a filterable sensor column whose id joins the sensor type's string form and the
        /// number with an underscore, so number 0 gives an id ending in _0. Options other than
        /// width, header and filtering keep whatever this ColumnOption constructor sets, and a null
        /// header is passed through as is.
        /// </summary>
        private static ColumnOption CreateSensorColumn(SensorType sensorType, int number, string header = null)
        {
            return new ColumnOption(string.Format(@"{0}_{1}", sensorType, number), sensorType, number)
            {
                Width = AutoColumnWidth,

                Header = header,
                CanUserFilter = true
            };
        }

        /// <summary>
        /// Returns the fourteen columns of the diagnostics layout: twelve fixed columns, then the
        /// main and backup voltage sensor columns. Every fixed column has disabled, non-editable
        /// content and an editable header. They differ only in header mode (icon for
        /// MalfStateLight_Format, MalfLightColor and StatusBar.Info1.Image, text elsewhere), search
        /// (on only for StateLine1Color, StateLine5Color, StateLine6Color and Name) and filter (off
        /// only for FRColumn and MalfLightColor).
        /// </summary>
        private static ColumnOption[] CreateDiagnosticsProfileColumns()
        {
            // A column's position in this list becomes its Order value in the loop below, so
            // insert a new column at the place it should take.
            var columns = new System.Collections.Generic.List<ColumnOption>
            {
                new ColumnOption("FRColumn")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = false,
                    CanUserFilter = false
                },
                new ColumnOption("StateLine1Color")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = true,
                    CanUserFilter = true
                },
                new ColumnOption("StateLine2Color")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = false,
                    CanUserFilter = true
                },
                new ColumnOption("StateLine3Color")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = false,
                    CanUserFilter = true
                },
                new ColumnOption("StateLine4Color")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = false,
                    CanUserFilter = true
                },
                new ColumnOption("StateLine5Color")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = true,
                    CanUserFilter = true
                },
                new ColumnOption("StateLine6Color")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = true,
                    CanUserFilter = true
                },
                new ColumnOption("MalfStateLight_Format")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Icon,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = false,
                    CanUserFilter = true
                },
                new ColumnOption("MalfLightColor")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Icon,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = false,
                    CanUserFilter = false
                },
                new ColumnOption("StatusBar.Info1.Image")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Icon,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = false,
                    CanUserFilter = true
                },
                new ColumnOption("FRColumnImageSource")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = false,
                    CanUserFilter = true
                },
                new ColumnOption("Name")
                {
                    Width = AutoColumnWidth,
                    HeaderDisplayMode = DisplayMode.Text,
                    ContentDisplayMode = DisplayMode.Disabled,
                    CanUserEditHeader = true,
                    CanUserEditContent = false,
                    CanUserSearch = true,
                    CanUserFilter = true
                },

                CreateSensorColumn(SensorType.MainVoltageCountdown, 0,
                    Properties.Resources.GridColumnsEditor_Diagnostics_MainPowerColumnHeader),

                CreateSensorColumn(SensorType.BackupVoltage, 0,
                    Properties.Resources.GridColumnsEditor_Diagnostics_BackupPowerColumnHeader)


            };

            // Numbers the columns 0 to 13 in list order, so FRColumn gets 0 and the backup voltage
            // column gets 13; adding or removing a column shifts the numbers of all that follow.
            for (var i = 0; i < columns.Count; i++)
                columns[i].Order = i;

            // ToArray copies the list into a new array that the caller owns.
            return columns.ToArray();
        }

        #endregion

        #region IProfileProvider members
        /// <summary>
        /// Each call builds new column objects, so changes made to one returned profile don't reach
        /// another.
        /// </summary>
        public GridProfile CreateProfile()
        {
            return new GridProfile(
                ProfileId,
                DefaultName,
                CreateDiagnosticsProfileColumns());
        }

        /// <summary>
        /// Key under which GridProfilesProvidersController registers this provider; it must differ
        /// from every other registered provider's id, or registration is refused.
        /// </summary>
        public System.Guid ProfileId
        {
            get
            {
                return GridProfileIds.DiagnosticsProfileId;
            }
        }

        /// <summary>
        /// Initial profile name, read from the resources each time the property is read.
        /// </summary>
        public string DefaultName
        {
            get
            {
                return Properties.Resources.GridColumnsEditor_DiagnosticsProfileName;
            }
        }
        #endregion


    }
}
