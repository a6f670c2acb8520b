/*
 * Code-behind for the alert button sensor view, which exposes its view model through the
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AlertButton
{
    public partial class AlertButtonSensorView : UserControl
    {
        public AlertButtonSensorViewModel Model
        {
            get { return DataContext as AlertButtonSensorViewModel; }
            set { DataContext = value; }
        }

        public AlertButtonSensorView()
        {
            InitializeComponent();
            Loaded += OnUserControlLoaded;
        }

        /// <summary>
        /// Each time the control loads, this asks the view model to re-raise change notifications
        /// for every listed sensor so their bindings refresh.
        /// </summary>
        private void OnUserControlLoaded(object sender, RoutedEventArgs args)
        {
            Model.UpdateSensors();
        }
    }
}
