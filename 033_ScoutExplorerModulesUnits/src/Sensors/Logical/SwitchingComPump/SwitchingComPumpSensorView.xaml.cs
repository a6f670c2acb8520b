using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SwitchingComPump
{
    /// <summary>
    /// Interaction logic for SwitchingComPumpSensorView.xaml
    /// </summary>
    public partial class SwitchingComPumpSensorView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchingComPumpSensorView"/> class.
        /// </summary>
        public SwitchingComPumpSensorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the data context.
        /// </summary>
        public SwitchingComPumpSensorViewModel Model
        {
            // Returns null when DataContext holds anything other than a
            // SwitchingComPumpSensorViewModel. Setting it replaces DataContext.
            get { return DataContext as SwitchingComPumpSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
