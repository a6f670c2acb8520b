/*
 * Settings view for the RFF report; it creates its own RffSettingsViewModel as DataContext and
 * returns itself as the View.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Reports;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rff
{
    /// <summary>
    /// Interaction logic for RffSettingsView.xaml
    /// </summary>
    public partial class RffSettingsView : IReportSettingsView
    {
        public RffSettingsView()
        {
            InitializeComponent();
            Model = new RffSettingsViewModel();
        }

        public IReportSettingsViewModel Model
        {
            // Returns null if DataContext holds anything other than an RffSettingsViewModel.
            get { return DataContext as RffSettingsViewModel; }
            set { DataContext = value; }
        }

        public FrameworkElement View
        {
            get { return this; }
        }
    }
}
