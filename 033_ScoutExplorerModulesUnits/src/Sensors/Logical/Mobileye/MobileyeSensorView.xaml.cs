/*
 * Code-behind exposing the control's data context, typed as a Mobileye sensor view model, through
 * Model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Mobileye
{
	/// <summary>
	/// Interaction logic for MobileyeSensorView.xaml
	/// </summary>
	public partial class MobileyeSensorView : UserControl
	{
        public MobileyeSensorView()
        {
            this.InitializeComponent();
        }

        public MobileyeSensorViewModel Model
        {
            // Null when the data context is unset or of another type.
            get { return DataContext as MobileyeSensorViewModel; }
            set { DataContext = value; }
        }
	}
}
