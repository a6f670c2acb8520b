using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>
    /// Interaktionslogik für MonthlyExTimeSettingsView.xaml
    /// </summary>
    public partial class MonthlyExTimeSettingsView : UserControl
    {
        public MonthlyExTimeSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the data-bound <see cref="T:Scout.Explorer.Modules.Reports.ReportScheduler.Wizard.MonthlyExTimeSettingsViewModel" />.
        /// </summary>
        public MonthlyExTimeSettingsViewModel ViewModel
        {
            get { return DataContext as MonthlyExTimeSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
