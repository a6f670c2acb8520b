/*
 * Code-behind for the reports page; assigning a non-null Model sets DataContext and shows or hides
 * the tree list's third column according to IsDataSourceSelectionVisible.
 */
namespace Scout.Explorer.Modules.Reports.Pages
{
	using System.Windows;
	using Scout.Explorer.Modules.Reports.ReportScheduler.Wizard;

	/// <summary>
	/// Interaction logic for ReportsPageView.xaml
	/// </summary>
	public partial class ReportsPageView
	{
		public ReportsPageView()
		{
			InitializeComponent();
		}

		public ReportsPageViewModel Model
		{
			get
			{
				return DataContext as ReportsPageViewModel;
			}

			set
			{
				DataContext = value;
				if (value != null)
				{
					TreeListView.Columns[2].IsVisible = value.IsDataSourceSelectionVisible;
				}
			}
		}
	}
}
