/*
 * Code-behind for the fuel-level view: the view model lives in DataContext, and the sensor list is
 * refreshed each time the control loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
    public partial class FuelLevelSensorView : UserControl
    {
        public FuelLevelSensorViewModel Model
        {
            // Returns null when DataContext holds another type.
            get { return this.DataContext as FuelLevelSensorViewModel; }
            set { this.DataContext = value; }
        }

        public FuelLevelSensorView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            // Throws if no FuelLevelSensorViewModel has been assigned; in WPF, Loaded can fire
            // again after re-entering the visual tree.
            Model.UpdateSensors();
        }
    }
}
