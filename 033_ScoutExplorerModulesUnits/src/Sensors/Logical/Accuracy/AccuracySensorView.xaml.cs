/*
 * Code-behind that asks its AccuracySensorViewModel to refresh its sensor entries when loaded;
 * Model wraps the DataContext and yields null for other types.
 */
using System.Windows;
using System.Windows.Controls;
using DigitalSensor = Scout.Plugins.Core.Sensors.Base.DigitalSensor;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Accuracy
{
	/// <summary>
	/// Interaction logic for AccuracySensorView.xaml
	/// </summary>
	public partial class AccuracySensorView : UserControl
	{
		public AccuracySensorView()
		{
			InitializeComponent();
			Loaded += (sender, args) => Model.UpdateSensors();
		}

		public AccuracySensorViewModel Model
		{
			get { return DataContext as AccuracySensorViewModel; }
			set { DataContext = value; }
		}
	}
}
