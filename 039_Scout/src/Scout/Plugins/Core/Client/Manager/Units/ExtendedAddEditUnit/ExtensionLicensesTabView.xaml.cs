/*
 * Code-behind for the extension licenses grid. The ViewModel property reads and writes the
 * DataContext. Once the grid is initialized, its rows are grouped by the company column, and that
 * column is then hidden so company appears only through the grouping.
 */
using System.Windows.Controls;
using Scout.Infrastructure.Client.Controls.DataGrid;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    /// <summary>
    /// Interaction logic for ExtensionLicensesTabView.xaml
    /// </summary>
    public partial class ExtensionLicensesTabView : UserControl
    {
        public ExtensionLicensesTabView()
        {
            InitializeComponent();
        }

        public ExtensionLicensesTabViewModel ViewModel
        {
            // Returns null when the DataContext is unset or holds some other type.
            get { return this.DataContext as ExtensionLicensesTabViewModel; }
            set { this.DataContext = value; }
        }

        void OnGridViewGroup(object sender, GridViewGroupingEventArgs e)
        {
            GridViewExtension.HideGridViewOnGrouping(sender, e);
        }

        void OnGridViewInitialized(object sender, System.EventArgs e)
        {
            RadGridView grid = this.gridView;
            if (grid == null || grid.Columns == null) return;

            Telerik.Windows.Controls.GridViewColumn tableColumn = null;
            foreach (Telerik.Windows.Controls.GridViewColumn item in grid.Columns)
            {
                if (item == null) continue;

                // Compares the column's Name with the name of the CompanyColumn field; if no
                // column matches, the method returns without grouping or hiding anything.
                if (item.Name == nameof(CompanyColumn))
                {
                    tableColumn = item;
                    break;
                }
            }

            if (tableColumn == null) return;

            grid.GroupDescriptors.Add(new ColumnGroupDescriptor() { Column = tableColumn });
            // The grouping is added first and the column hidden afterwards, so the grid keeps
            // grouping by company without showing the column itself.
            tableColumn.IsVisible = false;
        }
    }
}
