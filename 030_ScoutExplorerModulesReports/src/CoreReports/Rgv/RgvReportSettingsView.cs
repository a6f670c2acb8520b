/*
 * Settings view for this report: it builds its own view model on construction, stores it in
 * DataContext and returns itself through View.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Reports;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rgv
{
	public partial class RgvReportSettingsView : UserControl, IReportSettingsView
	{
		public IReportSettingsViewModel Model
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The cast means a model of any other IReportSettingsViewModel type can be set but
				// reads back as null.
				return base.DataContext as RgvReportSettingsViewModel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				base.DataContext = value;
			}
		}

		public FrameworkElement View
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RgvReportSettingsView()
		{
			InitializeComponent();
			Model = new RgvReportSettingsViewModel();
		}
	}
}
