/*
 * Code-behind for a user control that exposes its DataContext as a typed view model.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Filtration
{
	/// <summary>
	/// Interaction logic for FilterApplyTargetsView.xaml
	/// </summary>
	public partial class FilterApplyTargetsView : UserControl
	{
		public FilterApplyTargetsView()
		{
			InitializeComponent();
		}

        public FilterApplyTargetsViewModel ViewModel
        {
            // Returns null when the DataContext is unset or of another type.
            get { return this.DataContext as FilterApplyTargetsViewModel; }
            set { this.DataContext = value; }
        }
	}
}
