/*
 * WPF control for the Rmp settings. It installs a new RmpReportSettingsViewModel as its
 * DataContext, and Model reads that back, yielding null if the DataContext is later set to another
 * type.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Reports;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rmp
{
    public partial class RmpReportSettingsView : UserControl, IReportSettingsView
    {
        public RmpReportSettingsView()
        {
            InitializeComponent();
            Model = new RmpReportSettingsViewModel();
        }

        public IReportSettingsViewModel Model
        {
            get { return DataContext as RmpReportSettingsViewModel; }
            set { DataContext = value; }
        }

        public FrameworkElement View
        {
            get { return this; }
        }
    }
}
