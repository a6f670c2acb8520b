/*
 * WPF control code-behind that exposes its DataContext as a typed model and asks that model to
 * refresh its sensors once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ActiveWork
{
	public partial class ActiveWorkSensorView : UserControl
	{
		public ActiveWorkSensorViewModel Model
		{
			get { return DataContext as ActiveWorkSensorViewModel; }
			set { DataContext = value; }
		}

		public ActiveWorkSensorView()
		{
			InitializeComponent();
			Loaded += ModelLoaded;
		}

		private void ModelLoaded(object sender, RoutedEventArgs args)
		{
			Model.UpdateSensors();
		}
	}
}
