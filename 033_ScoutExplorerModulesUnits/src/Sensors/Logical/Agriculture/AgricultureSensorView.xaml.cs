/*
 * Code-behind for the agriculture sensor view; Model reads and writes the DataContext, and reads
 * null when the DataContext holds another type.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Agriculture
{
    public partial class AgricultureSensorView : UserControl
    {
        public AgricultureSensorView()
        {
            InitializeComponent();
        }

        public AgricultureSensorViewModel Model
        {
            get { return DataContext as AgricultureSensorViewModel; }
            set { DataContext = value; }
        }
    }
}
