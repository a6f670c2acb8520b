/*
 * Code-behind for the pressure sensor view; Model reads and writes the DataContext, and yields
 * null when the context is not a PressureSensorViewModel.
 */
namespace Scout.Explorer.Modules.Units.Sensors.Logical.Pressure
{
    /// <summary>
    /// Interaction logic for PressureSensorView.xaml
    /// </summary>
    public partial class PressureSensorView
    {
        #region Properties

        public PressureSensorViewModel Model
        {
            get { return DataContext as PressureSensorViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Constructors

        public PressureSensorView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
