/*
 * Holds the settings for one grid column: its id, an optional sensor binding, its position, header
 * text, display modes, edit, search and filter permissions, and its width. The two public
 * constructors choose between a plain column and a sensor column, and both start from the same
 * defaults set in the private constructor. Clone returns a separate copy that can be edited
 * without touching the original.
 */
namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    using JetBrains.Annotations;
    using Scout.Plugins.Core.Sensors;


    public class ColumnOption
        {
        #region Properties

        public string ColumnId { get; private set; }

        /// <summary>
        /// Sensor columns use a key built from Order rather than ColumnId, so Order 3 gives
        /// "$Sensor3". The value changes whenever Order is reassigned.
        /// </summary>
        public string UnitProperty
            {
            get
                {
                if (!IsSensorColumn)
                    return ColumnId;
                return string.Format("$Sensor{0}", Order);
                }
            }

        public SensorType SensorType { get; private set; }

        public int SensorNumber { get; private set; }

        public int Order { get; set; }

        public string Name { get; set; }

        public string Header { get; set; }

        public DisplayMode HeaderDisplayMode { get; set; }

        public bool CanUserEditHeader { get; set; }

        public DisplayMode ContentDisplayMode { get; set; }

        public bool CanUserEditContent { get; set; }

        public bool CanUserSearch { get; set; }

        public double Width { get; set; }

        public bool CanUserFilter { get; set; }

        public ColumnOption Clone()
            {
            return (ColumnOption) MemberwiseClone();
            }

        public bool IsSensorColumn { get; private set; }
        #endregion

        /// <summary>
        /// These are the defaults shared by both public constructors: width 70, text-only header
        /// and content, and both editable.
        /// </summary>
        private ColumnOption()
            {
            Width = 70;
            ContentDisplayMode = DisplayMode.Text;
            HeaderDisplayMode = DisplayMode.Text;
            CanUserEditHeader = true;
            CanUserEditContent = true;
            }

        public ColumnOption(string columnId)
            : this()
            {
            ColumnId = columnId;
            IsSensorColumn = false;
            }

        public ColumnOption(string columnId, SensorType sensorType, int sensorNumber)
            : this()
            {
            ColumnId = columnId;
            SensorType = sensorType;
            SensorNumber = sensorNumber;
            IsSensorColumn = true;
            }
        }
    }
