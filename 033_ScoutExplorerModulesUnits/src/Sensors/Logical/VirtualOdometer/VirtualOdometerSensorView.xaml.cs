/*
 * Code-behind for a WPF user control that exposes its DataContext as a
 * VirtualOdometerSensorViewModel through the Model property.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.VirtualOdometer
{
    /// <summary>
    /// Interaction logic for VirtualOdometerSensorView.xaml
    /// </summary>
    public partial class VirtualOdometerSensorView : UserControl
    {
        public VirtualOdometerSensorViewModel Model
        {
            // Yields null if DataContext is unset or of another type, rather than throwing.
            get { return DataContext as VirtualOdometerSensorViewModel; }
            set { DataContext = value; }
        }

        public VirtualOdometerSensorView()
        {
            InitializeComponent();
        }
    }
}
