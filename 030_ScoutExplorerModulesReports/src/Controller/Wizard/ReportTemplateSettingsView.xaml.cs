/*
 * Code-behind for a WPF user control that loads its XAML and exposes its DataContext as a typed
 * view model, giving null for any other context.
 */
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    public partial class ReportTemplateSettingsView : UserControl
    {
        public ReportTemplateSettingsView()
        {
            InitializeComponent();
        }

        public ReportTemplateSettingsViewModel Model
        {
            get { return DataContext as ReportTemplateSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
