/*
 * Code-behind that refreshes its view model's sensor list once loaded, reaching it through a Model
 * property that wraps the DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Accidents
{
	/// <summary>
	/// Interaction logic for AccidentsSensorView.xaml
	/// </summary>
	public partial class AccidentsSensorView : UserControl
	{
		public AccidentsSensorView()
		{
			InitializeComponent();
			// Skips the refresh when DataContext is not an AccidentsSensorViewModel.
			Loaded += (sender, args) =>
			         	{
			         		var model = Model;
							if (model != null) model.UpdateSensors();
			         	};
		}

		public AccidentsSensorViewModel Model
		{
			get { return DataContext as AccidentsSensorViewModel; }
			set { DataContext = value; }
		}
	}
}
