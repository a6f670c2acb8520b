/*
 * Code-behind for a WPF user control that loads its XAML in the constructor and exposes its
 * DataContext as a typed seat-belt view model through Model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SeatBelt
{
    /// <summary>
    /// Description of SeatBeltSensorView.
    /// </summary>
    public partial class SeatBeltSensorView : UserControl
    {
        public SeatBeltSensorViewModel Model
        {
            // Returns null when the DataContext holds any other type.
            get { return DataContext as SeatBeltSensorViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SeatBeltSensorView()
        {
            InitializeComponent();
        }
    }
}
