/*
 * Code-behind for the main beam sensor view: the constructor loads the XAML content, and Model
 * wraps the DataContext, yielding null when it holds another type.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.MainBeam
{
    /// <summary>
    /// Логика взаимодействия для MainBeamSensorView.xaml
    /// </summary>
    public partial class MainBeamSensorView : UserControl
    {
        public MainBeamSensorView()
        {
            InitializeComponent();
        }

        public MainBeamSensorViewModel Model
        {
            get { return DataContext as MainBeamSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
