using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.ColumnsEditor
{
    /// <summary>
    /// View for giving the user the ability to reconfigure the layout of the report window
    /// </summary>
    public partial class ReportColumnsView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReportColumnsView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Gets/sets the view's model
        /// </summary>
        public ReportColumnsViewModel Model
        {
            // Returns null when the DataContext is not a ReportColumnsViewModel, so callers must
            // check before use.
            get { return DataContext as ReportColumnsViewModel; }
            set { DataContext = value; }
        }
    }
}
