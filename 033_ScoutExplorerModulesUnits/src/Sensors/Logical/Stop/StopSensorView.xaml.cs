/*
 * Code-behind for a view that keeps its StopSensorViewModel in DataContext.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Stop
{
	public partial class StopSensorView : UserControl
	{
		public StopSensorViewModel Model
		{
			get
			{
				// Null when DataContext holds another type.
				return DataContext as StopSensorViewModel;
			}
			set
			{
				DataContext = value;
			}
		}

		#region constructor / methods

		public StopSensorView()
		{
			InitializeComponent();
		}

		#endregion
	}
}
