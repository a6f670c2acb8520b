/*
 * Code-behind for the fuel-counting sensor view. The view model is held as the DataContext, and
 * every time the view loads it asks that view model to refresh its sensor list.
 */
using System.Windows;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelCounting
{
    /// <summary>
    /// Interaction logic for FuelCountingSensorView.xaml
    /// </summary>
    internal partial class FuelCountingSensorView
    {
        public FuelCountingSensorViewModel Model
        {
            get { return DataContext as FuelCountingSensorViewModel; }
            set { DataContext = value; }
        }

        public FuelCountingSensorView()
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
