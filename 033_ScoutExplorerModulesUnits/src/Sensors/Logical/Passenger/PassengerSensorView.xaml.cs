/*
 * Code-behind for the passenger sensor view that exposes its DataContext as a
 * PassengerSensorViewModel and, on Loaded, calls UpdateSensors on it.
 */
using System.Windows;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Passenger
{
    /// <summary>
    /// Interaction logic for PassengerSensorView.xaml
    /// </summary>
    public partial class PassengerSensorView
    {
        #region Properties
        /// <summary>
        /// Model
        /// </summary>
        public PassengerSensorViewModel Model
        {
            get { return this.DataContext as PassengerSensorViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region .ctor

        public PassengerSensorView()
        {
            this.InitializeComponent();
            // Loaded can fire again whenever the view re-enters the visual tree, so the refresh
            // repeats each time.
            this.Loaded += OnViewLoaded;
        }

        #endregion

        #region EventHandlers

        private void OnViewLoaded(object sender, RoutedEventArgs args)
        {
            this.Model.UpdateSensors();
        }

        #endregion

    }
}
