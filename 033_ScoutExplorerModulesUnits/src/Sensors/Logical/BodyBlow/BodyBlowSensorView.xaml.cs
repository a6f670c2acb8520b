using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BodyBlow
{
    /// <summary>
    /// Interaction logic for BodyBlowSensorView.xaml
    /// </summary>
    public partial class BodyBlowSensorView : UserControl
    {
        public BodyBlowSensorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The model associated with the body blow sensor.
        /// </summary>
        public BodyBlowSensorViewModel Model
        {
            get
            {
                // Null when the DataContext holds anything other than this view model.
                return DataContext as BodyBlowSensorViewModel;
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
