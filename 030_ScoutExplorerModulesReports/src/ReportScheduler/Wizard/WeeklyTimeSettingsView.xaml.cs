/*
 * Uses the DataContext as its view model: setting ViewModel replaces the DataContext, and reading
 * it gives null when the DataContext is anything other than a WeeklyTimeSettingsViewModel.
 */
using System.Windows;
using System.Windows.Controls;


namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>
    /// Interaction logic for WeeklyTimeSettingsView.xaml
    /// </summary>
    public partial class WeeklyTimeSettingsView : UserControl
    {
        public WeeklyTimeSettingsView()
        {
            InitializeComponent();

        }

        public WeeklyTimeSettingsViewModel ViewModel
        {
            get { return DataContext as WeeklyTimeSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
