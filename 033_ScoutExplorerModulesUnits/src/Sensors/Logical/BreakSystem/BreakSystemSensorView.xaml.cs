using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BreakSystem
{
    /// <summary>
    /// Interaction logic for BreakSystemSensorView.xaml
    /// </summary>
    public partial class BreakSystemSensorView : UserControl
    {
        public BreakSystemSensorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The model associated with the breaking system sensor.
        /// </summary>
        public BreakSystemSensorViewModel Model
        {
            get
            {
                // Null when the DataContext holds anything other than this view model.
                return DataContext as BreakSystemSensorViewModel;
            }
            set
            {
                // Replacing the DataContext makes the XAML bindings re-evaluate against the new
                // model.
                DataContext = value;
            }
        }
    }
}
