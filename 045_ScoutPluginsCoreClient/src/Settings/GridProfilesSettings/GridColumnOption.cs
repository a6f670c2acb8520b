/*
 * Describes one grid column: its id, header and content display modes, edit, search and filter
 * flags, width and position, plus the sensor type and number for sensor columns. Both public
 * constructors chain to a private one that sets the defaults, then mark the column as a sensor or
 * plain column. UnitProperty and UnitSortProperty turn Order into binding paths for sensor columns
 * and use ColumnId for plain ones.
 */
using System;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.Client.Settings.GridProfilesSettings
{
    /// <summary>
    /// Class provides a column settings
    /// </summary>
    public class GridColumnOption
    {
        #region Const

        /// <summary>
        /// {0} is filled with Order, not SensorNumber, so a sensor column with Order 3 binds to
        /// SensorValues[3].Data.
        /// </summary>
        private const String IndexSensorValueTemplate = "SensorValues[{0}].Data";
        private const String IndexSensorSortValuesTemplate = "SensorValues[{0}].Value";

        #endregion


        #region Construction

        /// <summary>
        /// Defaults are width 70, text display for header and content, and both editable.
        /// CanUserSearch, CanUserFilter and Order stay false or zero.
        /// </summary>
        private GridColumnOption()
        {
            Width = 70;
            ContentDisplayMode = GridDisplayMode.Text;
            HeaderDisplayMode = GridDisplayMode.Text;
            CanUserEditHeader = true;
            CanUserEditContent = true;
        }

        public GridColumnOption(string columnId)
            : this()
        {
            ColumnId = columnId;
            IsSensorColumn = false;
        }

        public GridColumnOption(string columnId, SensorType sensorType, int sensorNumber)
            : this()
        {
            ColumnId = columnId;
            SensorType = sensorType;
            SensorNumber = sensorNumber;
            IsSensorColumn = true;
        }

        #endregion

        #region Properties

        public String ColumnId { get; private set; }

        public String UnitProperty
        {
            get
            {
                return IsSensorColumn ? String.Format(IndexSensorValueTemplate, Order) : ColumnId;
            }
        }

        public String UnitSortProperty
        {
            get
            {
                // Sorting follows the same rule: Order 3 gives SensorValues[3].Value, and a plain
                // column sorts by ColumnId.
                return IsSensorColumn ? String.Format(IndexSensorSortValuesTemplate, Order) : ColumnId;
            }
        }

        public SensorType SensorType { get; private set; }

        public int SensorNumber { get; private set; }

        public Int32 Order { get; set; }

        public String Name { get; set; }

        public String Header { get; set; }

        public GridDisplayMode HeaderDisplayMode { get; set; }

        public Boolean CanUserEditHeader { get; set; }

        public GridDisplayMode ContentDisplayMode { get; set; }

        public Boolean CanUserEditContent { get; set; }

        public bool CanUserSearch { get; set; }
        
        public Double Width { get; set; }

        public Boolean CanUserFilter { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Shallow copy that copies every field as is, including the ones with private setters.
        /// </summary>
        public GridColumnOption Clone()
        {
            return (GridColumnOption)MemberwiseClone();
        }

        public bool IsSensorColumn { get; private set; }
        #endregion
    }
}
