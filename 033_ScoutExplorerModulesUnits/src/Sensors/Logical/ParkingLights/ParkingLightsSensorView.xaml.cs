/*
 * Code-behind for the parking-lights sensor view: Model reads and writes the DataContext as a
 * ParkingLightsSensorViewModel, and the Loaded handler asks that model to update its sensors.
 */
using System.Windows;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ParkingLights
{
    /// <summary>
    /// Interaction logic for ParkingLightsSensorView.xaml
    /// </summary>
    public partial class ParkingLightsSensorView
    {
        #region Properties

        /// <summary>
        /// Модель представления.
        /// </summary>
        public ParkingLightsSensorViewModel Model
        {
            // Gives null when the DataContext is unset or of another type, which would make the
            // Loaded handler throw.
            get { return this.DataContext as ParkingLightsSensorViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        #region .ctor

        public ParkingLightsSensorView()
        {
            this.InitializeComponent();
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
