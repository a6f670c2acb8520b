/*
 * Code-behind for a user control showing extension licenses in a Telerik RadGridView. The
 * control's DataContext is exposed as a typed view model. When the grid initializes, its rows are
 * grouped by the column named "CompanyColumn", if that column exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
    public partial class ExtendedAddManyUnitLicenseTabView : UserControl
    {
        public ExtendedAddManyUnitLicenseTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes DataContext directly, so the getter returns null when the DataContext
        /// is not an ExtendedAddManyUnitLicenseTabViewModel.
        /// </summary>
        public ExtendedAddManyUnitLicenseTabViewModel ViewModel
        {
            get { return DataContext as ExtendedAddManyUnitLicenseTabViewModel; }

            set { DataContext = value; }
        }

        /// <summary>
        /// Adds one company grouping each time the grid raises Initialized. It returns without
        /// grouping if the grid, its columns or the named column is missing.
        /// </summary>
        private void GridView_OnInitialized(object sender, EventArgs e)
        {
            RadGridView radGridView = gridView;
            if (radGridView?.Columns == null)
            {
                return;
            }

            GridViewColumn companyColumn = null;
            foreach (GridViewColumn column in radGridView.Columns)
            {
                if (column == null)
                {
                    continue;
                }
                if (column.Name == "CompanyColumn")
                {
                    companyColumn = column;
                    break;
                }
            }
            if (companyColumn == null)
            {
                return;
            }

            // The descriptor uses the column object itself, so grouping follows that column's
            // bound values.
            ColumnGroupDescriptor companyDescriptor = new ColumnGroupDescriptor {Column = companyColumn};
            radGridView.GroupDescriptors.Add(companyDescriptor);
        }
    }
}
