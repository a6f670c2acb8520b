/*
 * Code-behind for the terminal licenses tab that exposes its DataContext as a typed view model and
 * hands grid grouping events to a shared extension method.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Controls.DataGrid;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
	/// <summary>
	/// Interaction logic for TerminalLicensesTabView.xaml
	/// </summary>
    public partial class TerminalLicensesTabView : UserControl
	{
		public TerminalLicensesTabView()
		{
			this.InitializeComponent();
		}

        public TerminalLicensesTabViewModel ViewModel
        {
            get
            {
                // The as-cast returns null when the DataContext is unset or of another type.
                return this.DataContext as TerminalLicensesTabViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void gridView_Grouping(object sender, Telerik.Windows.Controls.GridViewGroupingEventArgs e)
        {
            sender.HideGridViewOnGrouping(e);
        }
    }
}
