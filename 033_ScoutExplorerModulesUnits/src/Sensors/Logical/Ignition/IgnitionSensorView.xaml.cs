/*
 * A WPF control that exposes its DataContext as an IgnitionSensorViewModel and has that model
 * update its sensors when the control loads.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Ignition
{
	/// <summary>
	/// Interaction logic for IgnitionSensorView.xaml
	/// </summary>
	public partial class IgnitionSensorView : UserControl
	{
		public IgnitionSensorViewModel Model
		{
			get { return DataContext as IgnitionSensorViewModel; }
			set { DataContext = value; }
		}

		public IgnitionSensorView()
		{
			InitializeComponent();

			// Loaded can fire again when the control re-enters the visual tree, so the update may
			// repeat.
			Loaded += delegate
			{
				Model.UpdateSensors();
			};
		}
	}
}
