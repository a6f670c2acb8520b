using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Reports
{
    /// <summary>
    /// Interaction logic for ReportTemplatesTabView.xaml
    /// </summary>
    public partial class ReportTemplatesTabView : UserControl
    {
        /// <summary>
        /// Builds the control from its XAML: the template grid and its context menu.
        /// </summary>
        public ReportTemplatesTabView()
        {
            // Loads the XAML layout; without this call the control is never populated.
            InitializeComponent();
        }
    }
}
