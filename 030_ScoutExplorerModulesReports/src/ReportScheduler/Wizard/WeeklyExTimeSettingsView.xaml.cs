using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public partial class WeeklyExTimeSettingsView : UserControl
    {
        public WeeklyExTimeSettingsView()
        {
            InitializeComponent();
        }

        public WeeklyExTimeSettingsViewModel ViewModel
        {
            get { return DataContext as WeeklyExTimeSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
