/*
 * Hosts the Rfd report settings UI. The constructor loads the XAML and sets a new
 * RfdReportSettingsViewModel as the DataContext, and Model reads that back.
 */
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Reports;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd
{
	/// <summary>
	/// Interaction logic for RfdReportSettingsView.xaml
	/// </summary>
	public partial class RfdReportSettingsView : UserControl, IReportSettingsView
	{
		public RfdReportSettingsView()
		{
			InitializeComponent();
			Model = new RfdReportSettingsViewModel();
		}

		public IReportSettingsViewModel Model
		{
			// This yields null if DataContext is set to anything other than an
			// RfdReportSettingsViewModel.
			get { return DataContext as RfdReportSettingsViewModel; }
			set { DataContext = value; }
		}

		public System.Windows.FrameworkElement View
		{
			get { return this; }
		}
	}
}
