/*
 * Code-behind whose Model property wraps the DataContext, typed as AccelToSideSensorViewModel.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AccelToSide
{
	/// <summary>
	/// Interaction logic for AccelToSideSensorView.xaml
	/// </summary>
	public partial class AccelToSideSensorView : UserControl
	{
		public AccelToSideSensorView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The getter returns null when DataContext holds another type.
		/// </summary>
		public AccelToSideSensorViewModel Model
		{
			get { return DataContext as AccelToSideSensorViewModel; }
			set { DataContext = value; }
		}
	}
}
