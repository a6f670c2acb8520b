/*
 * Code-behind exposing the data context as a typed view model and refreshing its sensor list once
 * the control loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EngineHours
{
    /// <summary>
    ///   Interaction logic for EngineHoursSensorView.xaml
    /// </summary>
    public partial class EngineHoursSensorView : UserControl
    {
        public EngineHoursSensorViewModel Model
        {
            get { return DataContext as EngineHoursSensorViewModel; }
            set { DataContext = value; }
        }

        public EngineHoursSensorView()
        {
            InitializeComponent();

            // DataContext must already hold the view model when Loaded fires.
            Loaded += (sender, args) => Model.UpdateSensors();
        }
    }
}
