using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>
    /// Логика взаимодействия со страницей параметров запуска задачи в режиме генерации ежедневных отчетов
    /// </summary>
    public partial class DailyExTimeSettingsView : UserControl
    {
        public DailyExTimeSettingsView()
        {
            InitializeComponent();
        }

        public DailyExTimeSettingsViewModel ViewModel
        {
            // Returns null when the DataContext is unset or of another type, so callers must check
            // before use.
            get { return DataContext as DailyExTimeSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
