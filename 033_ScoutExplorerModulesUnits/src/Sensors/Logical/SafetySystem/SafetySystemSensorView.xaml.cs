/*
 * Code-behind for the safety system sensor view; Model reads and writes the DataContext, and
 * yields null when the context is not a SafetySystemSensorViewModel.
 */
namespace Scout.Explorer.Modules.Units.Sensors.Logical.SafetySystem
{
    /// <summary>
    /// Interaction logic for SafetySystemSensorView.xaml
    /// </summary>
    public partial class SafetySystemSensorView
    {
        #region Properties

        public SafetySystemSensorViewModel Model
        {
            get { return DataContext as SafetySystemSensorViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Constructors

        public SafetySystemSensorView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
