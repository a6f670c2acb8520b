/*
 * Code-behind whose Model property is just the DataContext cast to MainPowerSensorViewModel,
 * refreshed once the control loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.MainPower
{
    /// <summary>
    /// Interaction logic for MainPowerSensorView.xaml
    /// </summary>
    public partial class MainPowerSensorView : UserControl
    {
        public MainPowerSensorViewModel Model
        {
            get { return DataContext as MainPowerSensorViewModel; }
            set { DataContext = value; }
        }

        public MainPowerSensorView()
        {
            InitializeComponent();
            // This runs on every Loaded event, so the view model must be assigned as DataContext
            // before the control loads.
            Loaded += (sender, args) => Model.UpdateSensors();
        }
    }
}
