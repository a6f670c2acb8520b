using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Infrastructure.Client.Controls.DataGrid
{
    /// <summary>
    /// Grid helpers shared by the editor tabs.
    /// </summary>
    public static class GridViewExtension
    {
        /// <summary>
        /// Hides the column a grid is grouped by: the group headers already show its values.
        /// </summary>
        public static void HideGridViewOnGrouping(this object sender, GridViewGroupingEventArgs e)
        {
            var column = (e?.GroupDescriptor as ColumnGroupDescriptor)?.Column;
            if (column != null)
            {
                column.IsVisible = false;
            }
        }
    }
}
