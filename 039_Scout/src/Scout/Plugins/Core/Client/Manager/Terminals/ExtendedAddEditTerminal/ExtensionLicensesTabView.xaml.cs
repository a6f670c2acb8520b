/*
 * Code-behind for the extension licenses grid: when the Telerik grid initializes it groups the
 * rows by the company column and then hides that column, and it hands each grouping event to a
 * shared grid helper. The view model is simply the DataContext.
 */
using System.Windows;
using Scout.Infrastructure.Client.Controls.DataGrid;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    public partial class ExtensionLicensesTabView
    {
        public ExtensionLicensesTabView()
        {
            InitializeComponent();
        }

        public ExtensionLicensesTabViewModel ViewModel
        {
            get { return DataContext as ExtensionLicensesTabViewModel; }
            set { DataContext = value; }
        }

        private void GridView_Initialized(object sender, System.EventArgs e)
        {
            var gridView = this.gridView;

            if (gridView?.Columns == null)
            {
                return;
            }

            GridViewColumn companyColumn = null;
            foreach (var gridViewColumn in gridView.Columns)
            {
                // The column is matched by its Name against the CompanyColumn field name, so if no
                // column carries that name, the grid is left ungrouped.
                if (gridViewColumn?.Name == nameof(this.CompanyColumn))
                {
                    companyColumn = gridViewColumn;
                    break;
                }
            }

            if (companyColumn == null)
            {
                return;
            }

            // Grouping must be added before the column is hidden below, because the descriptor
            // refers to the column itself.
            gridView.GroupDescriptors.Add(new ColumnGroupDescriptor { Column = companyColumn });

            //после применения группировки скрываем, чтобы не дублировать UI
            companyColumn.IsVisible = false;
        }

        private void GridView_Grouping(object sender, GridViewGroupingEventArgs e)
        {
            GridViewExtension.HideGridViewOnGrouping(sender, e);
        }
    }
}
