/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
	public partial class StageConfigurationView : UserControl
	{
		#region Construction

		public StageConfigurationView()
		{
			InitializeComponent();
		}

		#endregion
	}
}
