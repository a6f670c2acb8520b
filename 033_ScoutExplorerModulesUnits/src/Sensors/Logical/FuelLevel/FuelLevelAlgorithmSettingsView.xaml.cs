/*
 * WPF user control whose constructor only loads its layout from the XAML markup.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
	/// <summary>
	/// Interaction logic for FuelLevelAlgorithmSettingsView.xaml
	/// </summary>
	public partial class FuelLevelAlgorithmSettingsView : UserControl
	{
		public FuelLevelAlgorithmSettingsView(
			)
		{
			// Loads the markup; without this call, the control shows nothing and its named
			// elements stay null.
			this.InitializeComponent(
				);
		}
	}
}
