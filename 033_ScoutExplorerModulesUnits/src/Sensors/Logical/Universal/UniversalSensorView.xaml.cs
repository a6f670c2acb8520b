/*
 * Code-behind for a WPF user control that reads and writes its DataContext as a
 * UniversalSensorViewModel through Model.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Universal
{
	/// <summary>
	/// Interaction logic for UniversalSensorView.xaml
	/// </summary>
	public partial class UniversalSensorView : UserControl
	{
		public UniversalSensorView()
		{
			this.InitializeComponent();
		}

		public UniversalSensorViewModel Model
		{
			// Returns null when DataContext holds another type.
			get { return DataContext as UniversalSensorViewModel; }
			set { DataContext = value; }
		}
	}
}
