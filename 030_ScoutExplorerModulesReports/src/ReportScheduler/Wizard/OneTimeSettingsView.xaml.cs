/*
 * Code-behind for the one-time schedule page; ViewModel is a typed view of DataContext and returns
 * null when DataContext holds another type.
 */
namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
	/// <summary>
	/// Interaction logic for OneTimeSettingsView.xaml
	/// </summary>
	public partial class OneTimeSettingsView
	{
		public OneTimeSettingsView()
		{
			InitializeComponent();
		}

		public OneTimeSettingsViewModel ViewModel
		{
			get { return DataContext as OneTimeSettingsViewModel; }
			set { DataContext = value; }
		}
	}
}
