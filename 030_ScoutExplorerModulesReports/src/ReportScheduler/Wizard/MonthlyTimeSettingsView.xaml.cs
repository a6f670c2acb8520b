/*
 * Code-behind for the monthly schedule view: it builds the XAML-defined content and exposes its
 * DataContext as a typed view model, which is null when any other object is bound.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public partial class MonthlyTimeSettingsView : UserControl
    {
        public MonthlyTimeSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>Возвращает или задает ViewModel отображения представления.</summary>
        public MonthlyTimeSettingsViewModel ViewModel
        {
            get { return DataContext as MonthlyTimeSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
