/*
 * A WPF user control whose Model property stores its calibration view model in DataContext, so
 * bindings see it.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelCounting
{
    public partial class FuelCountingCalibrationView : UserControl
    {
        public FuelCountingCalibrationViewModel Model
        {
            // The "as" cast yields null when DataContext is unset or holds another type.
            get { return DataContext as FuelCountingCalibrationViewModel; }
            set { DataContext = value; }
        }
        public FuelCountingCalibrationView()
        {
            InitializeComponent();
        }
    }
}
