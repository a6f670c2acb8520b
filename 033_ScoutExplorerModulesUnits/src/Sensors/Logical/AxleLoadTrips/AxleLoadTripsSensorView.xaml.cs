/*
 * Code-behind for the axle-load-trips sensor view; Model reads and writes the DataContext as its
 * typed view model.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AxleLoadTrips
{
    public partial class AxleLoadTripsSensorView : UserControl
    {
        public AxleLoadTripsSensorView()
        {
            InitializeComponent();
        }

        public AxleLoadTripsSensorViewModel Model
        {
            // Yields null when the DataContext holds any other type.
            get { return DataContext as AxleLoadTripsSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
