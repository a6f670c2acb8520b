/*
 * Code-behind for the fuel rates control; Model reads and sets its DataContext, reading null for
 * any other type.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.FuelSpentRates
{
	public partial class FuelSpentRatesView : UserControl
	{
		public FuelSpentRatesView()
		{
			InitializeComponent();
		}

        public FuelSpentRatesViewModel Model
        {
            get { return this.DataContext as FuelSpentRatesViewModel; }
            set { this.DataContext = value; }
        }
    }
}
