/*
 * Code-behind for a WPF user control bound to a LogicalSpeedSensorViewModel from the
 * FuelFlowSummary namespace. Model reads and writes DataContext, and the Loaded handler calls
 * UpdateSensors on that model once the control is in the visual tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.LogicalSpeed
{
    public partial class LogicalSpeedSensorView : UserControl
    {
        /// <summary>
        /// Gets or sets the DataContext as a LogicalSpeedSensorViewModel
        /// </summary>
        public FuelFlowSummary.LogicalSpeedSensorViewModel Model
        {
            get { return DataContext as FuelFlowSummary.LogicalSpeedSensorViewModel; }
            set { DataContext = value; }
        }

        public LogicalSpeedSensorView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            Model.UpdateSensors();
        }
    }
}
