/*
 * Code-behind for a tab view whose ports grid is shown grouped by gateway. The ViewModel property
 * reads and writes the DataContext. Each time the grid's headers refresh, it finds the column
 * named "GatewayColumn", adds a group descriptor for it and hides it. Grouping events are passed
 * to a shared grid helper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Scout.Infrastructure.Client.Controls.DataGrid;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    /// <summary>
    /// Логика взаимодействия для GatewaysTabView.xaml
    /// </summary>
    public partial class GatewaysTabView : UserControl
    {

        public GatewaysTabView()
        {
            InitializeComponent();
        }        


        #region ViewModel

        public GatewaysTabViewModel ViewModel
        {
            // Returns null when the DataContext holds some other type.
            get { return DataContext as GatewaysTabViewModel; }
            set { DataContext = value; }
        }

        #endregion


        /// <summary>
        /// Сгруппируем по колонке GatewayColumn и скроем её
        /// </summary>
        private void PortsGridHeadersRefreshed(object sender, EventArgs e)
        {
            var grid = portsGrid;
            // Guards against a grid or column collection that is not ready yet.
            if (grid == null || grid.Columns == null) return;

            
            Telerik.Windows.Controls.GridViewColumn gatewayColumn = null;
            foreach (var c in grid.Columns)
            {
                if (c != null && c.Name == "GatewayColumn")
                {
                    gatewayColumn = c;
                    break;
                }
            }
            // Without a column with that exact name, the grid stays ungrouped and nothing is
            // hidden.
            if (gatewayColumn == null) return;

            
            // Grouping is added before the column is hidden, so rows are still grouped by its
            // values even though the column itself is not shown.
            grid.GroupDescriptors.Add(new ColumnGroupDescriptor { Column = gatewayColumn });

            gatewayColumn.IsVisible = false;
        }

        private void grid_Grouping(object sender, GridViewGroupingEventArgs e)
        {
            GridViewExtension.HideGridViewOnGrouping(sender, e);
        }
    }
}
