/*
 * WPF user-control code-behind whose Model property reads and writes the DataContext as a
 * DippedBeamSensorViewModel.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.DippedBeam
{
    /// <summary>
    /// Interaction logic for DippedBeamSensorView.xaml
    /// </summary>
    public partial class DippedBeamSensorView : UserControl
    {
        public DippedBeamSensorViewModel Model
        {
            // The as cast yields null whenever DataContext is unset or holds another type.
            get { return DataContext as DippedBeamSensorViewModel; }
            set { DataContext = value; }
        }

        public DippedBeamSensorView()
        {
            InitializeComponent();
        }
    }
}
