/*
 * Code-behind for the additional-fuel view: the DataContext doubles as its typed model, which
 * refreshes its sensor list after the Loaded event fires.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AdditionalFuel
{
	public partial class AdditionalFuelSensorView : UserControl
	{
		public AdditionalFuelSensorViewModel Model
		{
			get { return DataContext as AdditionalFuelSensorViewModel; }
			set { DataContext = value; }
		}

		public AdditionalFuelSensorView()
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
