/*
 * Code-behind for a WPF user control whose Model property reads and writes its DataContext as an
 * ErrorDutSensorViewModel.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Error
{
    public partial class ErrorDutSensorView : UserControl
    {
        public ErrorDutSensorView()
        {
            InitializeComponent();
        }

        public ErrorDutSensorViewModel Model
        {
            // Yields null when the DataContext holds any other type.
            get { return DataContext as ErrorDutSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
