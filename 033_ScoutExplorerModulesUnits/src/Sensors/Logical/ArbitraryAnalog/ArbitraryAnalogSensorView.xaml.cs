/*
 * WPF control code-behind that loads its XAML layout and reads or sets its data context as a typed
 * view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ArbitraryAnalog
{
	public partial class ArbitraryAnalogSensorView : UserControl
	{
		public ArbitraryAnalogSensorView()
		{
			this.InitializeComponent();
		}

		public ArbitraryAnalogSensorViewModel Model
		{
			// The as cast yields null when the data context is unset or holds another type.
			get { return DataContext as ArbitraryAnalogSensorViewModel; }
			set { DataContext = value; }
		}

		private void TextBlock_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
		}
	}
}
