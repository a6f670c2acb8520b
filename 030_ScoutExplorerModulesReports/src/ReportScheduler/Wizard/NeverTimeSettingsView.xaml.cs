/*
 * Code-behind for the "never" time settings view: it builds the XAML content and exposes
 * DataContext as its typed view model, or null for any other DataContext.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public partial class NeverTimeSettingsView : UserControl
    {
        public NeverTimeSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>Возвращает или задает ViewModel отображения представления.</summary>
        public NeverTimeSettingsViewModel ViewModel
        {
            get { return DataContext as NeverTimeSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
