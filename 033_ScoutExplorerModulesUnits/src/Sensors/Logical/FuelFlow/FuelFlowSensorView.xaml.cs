/*
 * Code-behind for the fuel flow sensor view: it exposes its DataContext as a typed view model and
 * asks that model to refresh its sensor list whenever the control is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelFlow
{
    /// <summary>
    /// Interaction logic for FuelFlowSensorView.xaml
    /// </summary>
    public partial class FuelFlowSensorView : System.Windows.Controls.UserControl
    {
        public FuelFlowSensorView()
        {
            InitializeComponent();
            // WPF can raise Loaded more than once, so UpdateSensors must tolerate repeated calls,
            // and DataContext must already hold a FuelFlowSensorViewModel at that point.
            this.Loaded += (sender, args) => Model.UpdateSensors();
        }

        public FuelFlowSensorViewModel Model
        {
            get { return DataContext as FuelFlowSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
