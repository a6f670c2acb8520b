/*
 * Code-behind for the odometer sensor control. Model reads and writes the DataContext as an
 * OdometerSensorViewModel, and once the control has loaded it asks that model to refresh its
 * sensors.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Odometer
{
    public partial class OdometerSensorView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OdometerSensorView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public OdometerSensorViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as OdometerSensorViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            // DataContext must already hold an OdometerSensorViewModel when Loaded fires;
            // otherwise Model is null here.
            Model.UpdateSensors();
        }
    }
}
