/*
 * WPF code-behind that exposes the control's DataContext as a typed
 * BatteryChargingSensorViewModel; unlike the barrel and level views, it has no Loaded handler, so
 * it never calls UpdateSensors.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BatteryCharging
{
    /// <summary>
    /// Interaction logic for BatteryChargingSensorView.xaml
    /// </summary>
    public partial class BatteryChargingSensorView : UserControl
    {
        public BatteryChargingSensorView()
        {
            InitializeComponent();
        }

        public BatteryChargingSensorViewModel Model
        {
            // Yields null when the DataContext is unset or of another type.
            get { return DataContext as BatteryChargingSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
