/*
 * Code-behind for a grid of unit groups: double-clicking any cell hands that row's unit view model
 * to the bound view model's SelectedUnit, and construction adds an extra leading number column.
 */
using System;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Controls.DataGrid;
using Scout.Plugins.Core.Client.Units;
using Telerik.Windows.Controls.GridView;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    /// <summary>
    /// Interaction logic for UnitGroupView.xaml
    /// </summary>
    public partial class UnitGroupView : UserControl
    {
        public UnitGroupViewModel Model
        {
            // Yields null whenever DataContext holds anything other than a UnitGroupViewModel.
            get { return DataContext as UnitGroupViewModel; }
            set { DataContext = value; }
        }

        public UnitGroupView()
        {
            InitializeComponent();

            _unitGroupView.AddHandler(GridViewCellBase.CellDoubleClickEvent, new EventHandler<Telerik.Windows.RadRoutedEventArgs>(SelectUnitGroup));

            GridViewNumberColumn column = new GridViewNumberColumn {Header = "Kat.", Width = 35};
            // Index 0 places this column before every column already defined for the grid.
            _unitGroupView.Columns.Insert(0, column);
        }

        private void SelectUnitGroup(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            if (e.OriginalSource is Telerik.Windows.Controls.GridView.GridViewCell)
            {
                var cell = e.OriginalSource as Telerik.Windows.Controls.GridView.GridViewCell;
                // The row item comes from the cell's DataContext; a non-UnitViewModel item sets
                // SelectedUnit to null.
                Model.SelectedUnit = ((System.Windows.FrameworkElement)cell).DataContext as UnitViewModel;
            }
        }
    }
}
