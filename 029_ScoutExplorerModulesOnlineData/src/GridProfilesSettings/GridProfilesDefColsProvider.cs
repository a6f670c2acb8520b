/*
 * Builds the default column set for a grid profile. It is a fixed list of column options, each
 * tied to an operand, with a width, header and content display modes, and the rights a user has to
 * edit, search and filter that column. Most columns are written out inline, but two sensor columns
 * go through a helper that turns a sensor type and number into an operand string. Once the list is
 * built, every column's Order is set from its position, so the list order is the order a new
 * profile starts with. Each call creates fresh option objects and returns them as an array.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Operands;
using Scout.Plugins.Core.Sensors;
using Telerik.Windows.Data;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    /// <summary>
    /// Holds no state, so the columns come only from the literals in CreateDefaultProfileColumns
    /// and from the sensor helper.
    /// </summary>
    public static class GridProfilesDefColsProvider
    {
        /// <summary>
        /// Makes a column option for one numbered sensor of a given type, which the user can filter
        /// and which has the same Width as the other default columns. Only Width, Header and
        /// CanUserFilter are set here. Display modes and the edit and search flags keep whatever
        /// the GridColumnOption constructor gives them, unlike the inline columns, which set all of
        /// them explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static GridColumnOption CreateSensorColumn(SensorType sensorType, int number, string header = null)
        {
            // Fills the shared sensor operand format with the sensor type as argument 0 and the
            // number as argument 1; the type and number are also passed to the option separately
            // on the next line.
            var operand = string.Format(SensorOperand.SensorOperandFormat, sensorType, number);

            // When no header is passed, Header stays null; both callers below pass a resource
            // string for sensor 1 of Fuel and of EngineState.
            var option = new GridColumnOption(operand, sensorType, number)
            {
                Width = -1d,
                Header = header,
                CanUserFilter = true
            };

            // The option is returned with no Order set here; CreateDefaultProfileColumns assigns
            // it from the column's position in its list.
            return option;
        }

        /// <summary>
        /// Returns 19 columns: 16 inline operand columns, then the Fuel and EngineState sensor
        /// columns, then CustomerDeviceNumber last. Every inline column has Width -1, Highlighted
        /// content, an editable header and read-only content. Four of them show an icon header
        /// (Drivers, Codrivers, NextRoutePlan, LastRoutePlanState). Seven of them allow search.
        /// Four of them disallow filtering (NumberWithNetworkPrefix, Codrivers, NextRoutePlan,
        /// CustomerDeviceNumber).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GridColumnOption[] CreateDefaultProfileColumns()
        {
            // A List lets the sensor helper results sit between inline entries and lets the loop
            // below index into it; where an entry stands here is what decides its Order.
            var columns = new List<GridColumnOption>
                {
                    new GridColumnOption(Operands.NumberWithNetworkPrefix)
                        {
                            // The same Width value is repeated on every column, the sensor ones
                            // from the helper included, so changing it for all columns means
                            // editing each entry and CreateSensorColumn.
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            // By default a user can edit the header
                            CanUserEditHeader = true,
                            // By default a user cannot edit a content
                            CanUserEditContent = false,
                            // By default a user cannot search a content
                            CanUserSearch = false,
                            // By default a user cannot filter a content
                            CanUserFilter = false,
                        },
                    new GridColumnOption(Operands.LastInfo)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.LastMsg)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.LastStop)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = true,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.LastRoutePlan)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = true,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.Drivers)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Icon,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.Codrivers)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Icon,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = false,
                        },
                    new GridColumnOption(Operands.NextRoutePlan)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Icon,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = false,
                        },
                    new GridColumnOption(Operands.LastRoutePlanState)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Icon,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.LastRoutePlanFailCause)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = true,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.LastClosedRoutePlan)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = true,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.MessagesConsumedOfflinePacketsCount)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = true,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.SIMPhoneNumber)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = true,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.LastVoltage)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.LastRSSI)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = true,
                        },
                    new GridColumnOption(Operands.MobileEquipmentSignalStrength)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = true,
                            CanUserFilter = true,
                        },

                    CreateSensorColumn(SensorType.Fuel, number: 1, header: Resources.GridColumnsEditor_Dispatcher_FuelColumnHeader),
                    CreateSensorColumn(SensorType.EngineState, number: 1, header: Resources.GridColumnsEditor_Dispatcher_EngineColumnHeader),

                    new GridColumnOption(Operands.CustomerDeviceNumber)
                        {
                            Width = -1d,
                            HeaderDisplayMode = GridDisplayMode.Visible,
                            ContentDisplayMode = GridDisplayMode.Highlighted,
                            CanUserEditHeader = true,
                            CanUserEditContent = false,
                            CanUserSearch = false,
                            CanUserFilter = false,
                        },
                };

            // Order is the index in this list, counting the sensor entries too: the two sensor
            // columns get 16 and 17, and CustomerDeviceNumber gets 18. Moving a column shifts the
            // Order of every column after it.
            for (int i = 0; i < columns.Count; i++)
            {
                // This overwrites any Order the constructor or helper may have set. Numbering
                // starts at 0 and has no gaps, so the first column gets 0 and the last gets Count
                // - 1.
                columns[i].Order = i;
            }

            // Copies the list into a new array and keeps no reference to the List. Each call
            // builds new option objects, so no two callers share instances.
            return columns.ToArray();
        }
    }
}
