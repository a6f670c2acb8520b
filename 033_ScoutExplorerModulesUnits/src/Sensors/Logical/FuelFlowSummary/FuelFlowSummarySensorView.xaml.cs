/*
 * Code-behind for a WPF user control whose DataContext is a FuelFlowSummarySensorViewModel. Once
 * the control has loaded, it asks that model to refresh the bindings of its sensor list.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelFlowSummary
{
    public partial class FuelFlowSummarySensorView : UserControl
    {
        /// <summary>
        /// Gets or sets the DataContext as a FuelFlowSummarySensorViewModel
        /// </summary>
        public FuelFlowSummarySensorViewModel Model
        {
            // The as cast yields null, rather than throwing, when DataContext is unset or of
            // another type.
            get { return DataContext as FuelFlowSummarySensorViewModel; }
            set { DataContext = value; }
        }

        public FuelFlowSummarySensorView()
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
