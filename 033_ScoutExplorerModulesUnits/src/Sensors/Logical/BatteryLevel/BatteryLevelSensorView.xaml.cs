/*
 * WPF code-behind for a control bound to a BatteryLevelSensorViewModel through its DataContext;
 * once the control is loaded, it asks that model to refresh its sensor entries.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BatteryLevel
{
    /// <summary>
    /// Interaction logic for BatteryLevelSensorView.xaml
    /// </summary>
    public partial class BatteryLevelSensorView : UserControl
    {
        public BatteryLevelSensorView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public BatteryLevelSensorViewModel Model
        {
            get { return DataContext as BatteryLevelSensorViewModel; }
            set { DataContext = value; }
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            // The DataContext must already hold a BatteryLevelSensorViewModel when Loaded fires,
            // or Model is null here.
            Model.UpdateSensors();
        }
    }
}
