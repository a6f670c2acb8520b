/*
 * Code-behind for a WPF user control that uses its DataContext as the GSM level view model and
 * refreshes that model's sensor list once loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.GsmLevel
{
    public partial class GsmLevelSensorView : UserControl
    {
        public GsmLevelSensorView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        public GsmLevelSensorViewModel Model
        {
            // The as cast returns null when DataContext is unset or holds another type.
            get { return DataContext as GsmLevelSensorViewModel; }
            set { DataContext = value; }
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            Model.UpdateSensors();
        }
    }
}
