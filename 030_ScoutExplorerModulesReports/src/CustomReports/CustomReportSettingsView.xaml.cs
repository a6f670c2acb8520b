/*
 * Hosts the custom report settings editor as a WPF control whose data context is its model and
 * which returns itself as the view.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Reports;

namespace Scout.Explorer.Modules.Reports.CustomReports
{
    /// <summary>
    /// Interaction logic for CustomReportSettingsView.xaml
    /// </summary>
    public partial class CustomReportSettingsView : UserControl, IReportSettingsView
    {
        public CustomReportSettingsView()
        {
            InitializeComponent();
        }

        public IReportSettingsViewModel Model
        {
            // Reads back only a CustomSettingsViewModel; any other model type set here comes back
            // as null.
            get { return this.DataContext as CustomSettingsViewModel; }
            set { this.DataContext = value; }
        }

        public FrameworkElement View
        {
            get { return this; }
        }
    }
}
