/*
 * Code-behind that initializes the engine-temperature editor and exposes DataContext as
 * EngineTemperatureSensorViewModel, or null for other types; it subscribes to no Loaded event, so
 * UpdateSensors is not invoked from here.
 */
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Sensors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EngineTemperature
{
    /// <summary>
    ///   Interaction logic for EngineTemperatureSensorView.xaml
    /// </summary>
    public partial class EngineTemperatureSensorView : UserControl
    {
        public EngineTemperatureSensorViewModel Model
        {
            get { return DataContext as EngineTemperatureSensorViewModel; }
            set { DataContext = value; }
        }

        public EngineTemperatureSensorView()
        {
            InitializeComponent();
        }
    }
}
