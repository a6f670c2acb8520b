/*
 * Binds the report settings interface to a WPF control whose data context starts as a new
 * RdmSettingsViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Reports;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rdm
{
	public partial class RdmSettingsView : UserControl, IReportSettingsView
	{
		public RdmSettingsView()
		{
			InitializeComponent();
			Model = new RdmSettingsViewModel();
		}

		public IReportSettingsViewModel Model
		{
			// Returns null if DataContext is not an RdmSettingsViewModel.
			get { return DataContext as RdmSettingsViewModel; }
			set { DataContext = value; }
		}

		public FrameworkElement View
		{
			get { return this; }
		}
	}
}
