/*
 * Code-behind for the logical sensors screen; Model reads and writes DataContext, so assigning it
 * binds the view.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical
{
    public partial class LogicalSensorsView : UserControl
    {
        #region Properties

        public LogicalSensorsViewModel Model
        {
            // Returns null when DataContext holds anything other than a LogicalSensorsViewModel.
            get { return DataContext as LogicalSensorsViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region .ctor

        public LogicalSensorsView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
