/*
 * Sets up the ports grid so its rows are grouped by the port name column, which is then hidden so
 * that port names show only as group headers. Grouping events go to the shared
 * HideGridViewOnGrouping extension, and the ViewModel property just reads or writes DataContext.
 */
using System;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Scout.Infrastructure.Client.Controls.DataGrid;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    /// <summary>
    /// Interaction logic for GatewaysTabView.xaml
    /// </summary>
    public partial class GatewaysTabView : UserControl
    {
        public GatewaysTabView()
        {
            InitializeComponent();
        }

        public GatewaysTabViewModel ViewModel
        {
            get { return DataContext as GatewaysTabViewModel; }
            set { DataContext = value; }
        }

        private void PortsGrid_OnInitialized(object sender, EventArgs e)
        {
            // Runs once the grid has been built; if there is no grid or no column collection,
            // nothing is grouped.
            if (portsGrid?.Columns == null)
                return;

            GridViewColumn groupedByColumn = null;
            foreach (var column in portsGrid.Columns)
            {
                if ((column != null) && (column.Name == "PortNameColumn"))
                {
                    groupedByColumn = column;
                    break;
                }
            }

            // If no column is named PortNameColumn, the grid stays ungrouped and every column
            // stays visible.
            if (groupedByColumn == null)
                return;

            portsGrid.GroupDescriptors.Add(new ColumnGroupDescriptor {Column = groupedByColumn});

            groupedByColumn.IsVisible = false;
        }

        private void PortsGrid_OnGrouping(object sender, GridViewGroupingEventArgs e)
        {
            sender.HideGridViewOnGrouping(e);
        }
    }
}
