/*
 * Hosts the Rsb report settings as a WPF user control. Its DataContext is its settings model,
 * which the constructor creates after the XAML has loaded.
 */
namespace Scout.Explorer.Modules.Reports.CoreReports.Rsb
{
    using System.Windows;
    using System.Windows.Controls;
    using Scout.Plugins.Core.Client.Reports;

    public partial class RsbReportSettingsView : UserControl, IReportSettingsView
    {
        public RsbReportSettingsView()
        {
            InitializeComponent();

            Model = new RsbReportSettingsViewModel();
        }

        public IReportSettingsViewModel Model
        {
            // Reads back null if the DataContext holds anything other than an
            // RsbReportSettingsViewModel.
            get { return DataContext as RsbReportSettingsViewModel; }
            set { DataContext = value; }
        }

        public FrameworkElement View
        {
            get { return this; }
        }
    }
}
