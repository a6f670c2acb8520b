using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rmps
{
    /// <summary>
    /// The RMPS report settings view.
    /// </summary>
    public partial class RmpsReportSettingsView : IReportSettingsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RmpsReportSettingsView"/> class.
        /// </summary>
        public RmpsReportSettingsView()
        {
            InitializeComponent();
            Model = new RmpsReportSettingsViewModel();
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        public IReportSettingsViewModel Model
        {
            get
            {
                // Returns null if DataContext was replaced by something other than this view model
                // type.
                return DataContext as RmpsReportSettingsViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        public FrameworkElement View
        {
            get
            {
                return this;
            }
        }
    }
}
