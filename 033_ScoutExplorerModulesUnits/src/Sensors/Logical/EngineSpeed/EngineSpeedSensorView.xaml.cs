/*
 * Code-behind for the engine-speed editor: Model casts DataContext to EngineSpeedSensorViewModel,
 * yielding null for any other type, and Loaded triggers UpdateSensors.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EngineSpeed
{
    /// <summary>
    ///   Interaction logic for EngineSpeedSensorView.xaml
    /// </summary>
    public partial class EngineSpeedSensorView : UserControl
    {
        public EngineSpeedSensorViewModel Model
        {
            get { return DataContext as EngineSpeedSensorViewModel; }
            set { DataContext = value; }
        }

        public EngineSpeedSensorView()
        {
            InitializeComponent();

            Loaded += (sender, args) =>
                {

                    // Model must be set before loading, as it is dereferenced here.
                    Model.UpdateSensors();
                };
        }
    }
}
