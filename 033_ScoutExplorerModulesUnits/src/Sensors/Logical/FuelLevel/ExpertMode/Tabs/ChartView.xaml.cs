using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Tabs
{
	/// <summary>
	/// Interaction logic for ChartView.xaml
	/// </summary>
	public partial class ChartView
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChartView" /> class.
		/// </summary>
		public ChartView()
		{
			// Creates the two equal-height chart rows: the selected stage on top and the final
			// result below.
			InitializeComponent();
		}
	}
}
