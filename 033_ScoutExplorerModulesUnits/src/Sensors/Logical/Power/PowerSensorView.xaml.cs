/*
 * Code-behind for the power sensor view: Model is a typed view of the DataContext, and the Loaded
 * handler calls UpdateSensors on it.
 */
using System.Windows;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Power
{
    /// <summary>
    /// Логика взаимодействия для PowerSensorView.xaml
    /// </summary>
    public partial class PowerSensorView
    {
        #region Properties

        /// <summary>
        /// Модель представления.
        /// </summary>
        public PowerSensorViewModel Model
        {
            get { return this.DataContext as PowerSensorViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region .ctor

        public PowerSensorView()
        {
            this.InitializeComponent();
            this.Loaded += OnViewLoaded;
        }

        #endregion

        #region EventHandlers

        private void OnViewLoaded(object sender, RoutedEventArgs args)
        {
            // Model must be set before the view loads; if DataContext is not a
            // PowerSensorViewModel, Model is null and this call throws.
            this.Model.UpdateSensors();
        }

        #endregion
    }
}
