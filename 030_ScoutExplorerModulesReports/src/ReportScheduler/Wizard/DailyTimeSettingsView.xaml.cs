/*
 * Hosts the daily build-time wizard page and exposes its data context as a typed view model; the
 * getter yields null when the context is of another type.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public partial class DailyTimeSettingsView : UserControl
    {
        public DailyTimeSettingsViewModel ViewModel
        {
            get { return DataContext as DailyTimeSettingsViewModel; }
            set { DataContext = value; }
        }

        public DailyTimeSettingsView()
        {
            InitializeComponent();
        }
    }
}
