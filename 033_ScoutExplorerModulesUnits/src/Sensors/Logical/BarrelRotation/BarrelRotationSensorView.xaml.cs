/*
 * WPF code-behind for a control bound to a BarrelRotationSensorViewModel through its DataContext;
 * once the control is loaded, it asks that model to refresh its sensor entries.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BarrelRotation
{
    /// <summary>
    /// Interaction logic for BarrelRotationSensorView.xaml
    /// </summary>
    public partial class BarrelRotationSensorView : UserControl
    {
        public BarrelRotationSensorView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public BarrelRotationSensorViewModel Model
        {
            get { return DataContext as BarrelRotationSensorViewModel; }
            set { DataContext = value; }
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            // The DataContext must already hold a BarrelRotationSensorViewModel when Loaded fires,
            // or Model is null here.
            Model.UpdateSensors();
        }
    }
}
