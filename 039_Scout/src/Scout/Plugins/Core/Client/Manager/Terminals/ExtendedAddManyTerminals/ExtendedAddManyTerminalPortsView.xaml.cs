/*
 * Code-behind for the ports grid view: once the grid is initialized, rows are grouped by the
 * column named "GatewayColumn".
 */
namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
	using System.Windows.Controls;
	using Telerik.Windows.Controls;
	using Telerik.Windows.Controls.GridView;
	using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

	public partial class ExtendedAddManyTerminalPortsView : UserControl
	{
		public ExtendedAddManyTerminalPortsView()
		{
			this.InitializeComponent();
		}

		public ExtendedAddManyTerminalPortsViewModel ViewModel
		{
			get { return this.DataContext as ExtendedAddManyTerminalPortsViewModel; }

			set { this.DataContext = value; }
		}

		private void portsGrid_Initialized(object sender, System.EventArgs e)
		{
			var gridView = this.portsGrid;

			if (gridView?.Columns == null)
				return;

			var column = (GridViewColumn)null;
			foreach (var column1 in gridView.Columns)
			{
				// Only the first column with that name is used; without one, the grid stays
				// ungrouped.
				if (column1?.Name != "GatewayColumn")
					continue;

				column = column1;
				break;
			}

			if (column == null)
				return;

			// A column-based group descriptor groups the rows by that column's values.
			gridView.GroupDescriptors.Add((Telerik.Windows.Data.IGroupDescriptor)new ColumnGroupDescriptor()
			{
				Column = column
			});
		}
	}
}
