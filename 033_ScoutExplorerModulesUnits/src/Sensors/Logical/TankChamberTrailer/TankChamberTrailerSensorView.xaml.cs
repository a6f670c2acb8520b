using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.TankChamberTrailer
{
    /// <summary>
    /// Interaction logic for TankChamberTrailerSensorView.xaml
    /// </summary>
    public partial class TankChamberTrailerSensorView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TankChamberTrailerSensorView"/> class.
        /// </summary>
        public TankChamberTrailerSensorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the data context.
        /// </summary>
        public TankChamberTrailerSensorViewModel Model
        {
            // Returns null when DataContext holds anything other than a
            // TankChamberTrailerSensorViewModel. Setting it replaces DataContext.
            get { return DataContext as TankChamberTrailerSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
