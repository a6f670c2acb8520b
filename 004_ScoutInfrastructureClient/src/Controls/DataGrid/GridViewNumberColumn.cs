/*
 * Row-number column for a Telerik grid: each cell shows its item's 1-based position in the grid's
 * Items, centred, and resizing, reordering, filtering and sorting are switched off.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Infrastructure.Client.Controls.DataGrid
{
    public sealed class GridViewNumberColumn : Telerik.Windows.Controls.GridViewColumn
    {
        public GridViewNumberColumn()
        {
            UniqueName = "NumberColumn";
            IsResizable = false;
            IsReorderable = false;
            IsFilterable = false;
            IsSortable = false;
            HeaderTextAlignment = TextAlignment.Center;
        }

        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            var element = cell.Content as TextBlock ?? new TextBlock();
            // The third item (index 2) shows "3". An item not in Items gets IndexOf -1 and shows
            // "0".
            element.Text = (DataControl.Items.IndexOf(dataItem) + 1).ToString(CultureInfo.InvariantCulture);
            element.TextAlignment = TextAlignment.Center;
            return element;
        }
    }
}
