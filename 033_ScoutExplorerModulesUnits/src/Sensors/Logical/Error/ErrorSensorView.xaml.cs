/*
 * Code-behind for a WPF user control whose Model property reads and writes its DataContext as an
 * ErrorSensorViewModel.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Error
{
    public partial class ErrorSensorView : UserControl
    {
        public ErrorSensorView()
        {
            InitializeComponent();
        }

        public ErrorSensorViewModel Model
        {
            // Yields null when the DataContext holds any other type.
            get { return DataContext as ErrorSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
