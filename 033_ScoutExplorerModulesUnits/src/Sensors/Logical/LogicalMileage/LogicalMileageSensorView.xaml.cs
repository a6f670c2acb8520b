/*
 * Code-behind for a WPF user control bound to the LogicalMileageSensorViewModel from the
 * FuelFlowSummary namespace. When the control loads, it calls UpdateSensors so the list entries
 * re-notify their bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.LogicalMileage
{
    public partial class LogicalMileageSensorView : UserControl
    {
        /// <summary>
        /// Gets or sets the DataContext as a LogicalMileageSensorViewModel
        /// </summary>
        public FuelFlowSummary.LogicalMileageSensorViewModel Model
        {
            // Gives null when DataContext holds another type.
            get { return DataContext as FuelFlowSummary.LogicalMileageSensorViewModel; }
            set { DataContext = value; }
        }

        public LogicalMileageSensorView()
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
