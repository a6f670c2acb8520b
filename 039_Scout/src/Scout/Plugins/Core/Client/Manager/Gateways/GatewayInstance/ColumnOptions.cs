/*
 * Describes one column: the sensor it is tied to, its position, header text, how header and
 * content are displayed, whether the user may edit each, and its width. A new instance starts as a
 * read-only text column with zero width and no sensor.
 */
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    public class ColumnOptions
    {
        public string ColumnId { get; set; }
        public SensorType SensorType { get; set; }
        public int SensorNumber { get; set; }
        public int Order { get; set; }
        public string Header { get; set; }
        public DisplayMode HeaderDisplayMode { get; set; }
        public bool CanUserEditHeader { get; set; }
        public DisplayMode ContentDisplayMode { get; set; }
        public bool CanUserEditContent { get; set; }
        public double Width { get; set; }

        /// <summary>
        /// Shallow copy through MemberwiseClone; assigning a property on the copy leaves the
        /// original unchanged.
        /// </summary>
        public ColumnOptions Clone()
        {
            return (ColumnOptions) MemberwiseClone();
        }

        /// <summary>
        /// The constructor sets SensorNumber to -1, so a column counts as a sensor column only once
        /// a number of 0 or more is assigned.
        /// </summary>
        public bool IsSensorColumn => SensorNumber >= 0;

        public ColumnOptions()
        {
            this.Width = 0;
            this.ContentDisplayMode = DisplayMode.Text;
            this.HeaderDisplayMode = DisplayMode.Text;
            this.CanUserEditHeader = false;
            this.CanUserEditContent = false;
            this.SensorNumber = -1;
        }
    }
}
