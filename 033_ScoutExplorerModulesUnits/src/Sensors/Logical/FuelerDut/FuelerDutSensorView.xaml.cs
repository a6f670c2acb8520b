/*
 * Code-behind for the fueler DUT sensor view, which keeps its view model in the DataContext and
 * asks it to refresh its sensors once loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelerDut
{
    /// <summary>
    /// Interaction logic for FuelerDutSensorView.xaml
    /// </summary>
    internal partial class FuelerDutSensorView : UserControl
    {
        public FuelerDutSensorViewModel Model
        {
            get { return DataContext as FuelerDutSensorViewModel; }
            set { DataContext = value; }
        }

        public FuelerDutSensorView()
        {
            InitializeComponent();

            // This runs on every Loaded event, which WPF can raise more than once.
            Loaded += (sender, args) => Model.UpdateSensors();
        }
    }
}
