/*
 * Code-behind for the driving-safety sensor view: its Model property reads and writes the
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.DrivingSafety
{
	public partial class DrivingSafetySensorView : UserControl
	{
        public DrivingSafetySensorViewModel Model
        {
            get { return DataContext as DrivingSafetySensorViewModel; }
            set { DataContext = value; }
        }

        public DrivingSafetySensorView()
		{
			InitializeComponent();
            // Model is read when Loaded fires, so a DrivingSafetySensorViewModel must already be
            // the DataContext by then.
            Loaded += (sender, args) => Model.UpdateSensors();
        }
	}
}
