/*
 * Binds a total fuel consumption sensor view model to the UI and refreshes its sensor entries each
 * time the control loads.
 */
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.TotalFuelConsumption;
using Scout.Plugins.Core.TerminalProfiles;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.TotalFuelConsumption
{
    public partial class TotalFuelConsumptionView : UserControl
    {
        public TotalFuelConsumptionSensorViewModel Model { get { return DataContext as TotalFuelConsumptionSensorViewModel; } set { DataContext = value; } }

        public TotalFuelConsumptionView()
        {
            InitializeComponent();
            // Model is only a cast of DataContext, so a TotalFuelConsumptionSensorViewModel must
            // be assigned before Loaded fires.
            Loaded += (sender, args) => Model.UpdateSensors();
        }
    }
}
