/*
 * Code-behind for the axle-weight sensor view, exposing its DataContext as the typed view model
 * and refreshing the sensor list once loaded.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AxleLoad
{
    public partial class AxleWeightSensorView : UserControl
    {
        public AxleWeightSensorView()
        {
            InitializeComponent();
            // DataContext must already hold an AxleWeightSensorViewModel when Loaded fires,
            // because Model is dereferenced without a check.
            Loaded += (sender, args) => Model.UpdateSensors();
        }

        public AxleWeightSensorViewModel Model
        {
            get { return DataContext as AxleWeightSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
