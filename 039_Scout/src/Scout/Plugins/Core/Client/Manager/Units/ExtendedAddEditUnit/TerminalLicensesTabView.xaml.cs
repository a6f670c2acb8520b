/*
 * Code-behind for the terminal licenses tab: ViewModel reads or writes DataContext, and grid
 * grouping events are passed to the shared HideGridViewOnGrouping extension.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Scout.Infrastructure.Client.Controls.DataGrid;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    /// <summary>
    /// Interaction logic for TerminalLicensesTabView.xaml
    /// </summary>
    public partial class TerminalLicensesTabView : UserControl
    {
        public TerminalLicensesTabView()
        {
            InitializeComponent();
        }

        public TerminalLicensesTabViewModel ViewModel
        {
            get { return DataContext as TerminalLicensesTabViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Uses the same grouping handler as the gateways tab, applied to this tab's grid.
        /// </summary>
        private void GridView_OnGrouping(object sender, GridViewGroupingEventArgs e)
        {
            sender.HideGridViewOnGrouping(e);
        }
    }
}
