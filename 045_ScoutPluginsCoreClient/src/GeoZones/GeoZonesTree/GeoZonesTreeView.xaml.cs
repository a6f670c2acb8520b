/*
 * Code-behind for the geo zone tree list: assigning Model sets the DataContext and shows the
 * time-in-zone column only when the model asks for it, and expanding a row loads that group's
 * zones when the model has AutoLoading on.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Geocoding;
using Telerik.Windows.Controls;

namespace Scout.Plugins.Core.Client.GeoZones.GeoZonesTree
{
    public partial class GeoZonesTreeView : UserControl
    {
        public GeoZonesTreeViewModel Model
        {
            get { return DataContext as GeoZonesTreeViewModel; }
            set
            {
                DataContext = value;
                if (Model != null)
                {                    
                    // The column at index 2 is taken as the time-in-zone column, so reordering the
                    // columns in the markup means changing this index.
                    _treeListView.Columns[2].IsVisible = Model.IsTimeInZoneSettingVisible;
                }
            }
        }

        public GeoZonesTreeView()
        {
            InitializeComponent();
            this._treeListView.RowIsExpandedChanged += TreeListViewRowIsExpandedChanged; 
        }

        private void TreeListViewRowIsExpandedChanged(object sender, Telerik.Windows.Controls.GridView.RowEventArgs e)
        {
            if (Model == null || !Model.AutoLoading)
                return;

            if ((Telerik.Windows.Controls.GridView.GridViewRow)e.Row == null)
                return;

            var item = ((RadRowItem)e.Row).Item as GeoZonesTreeItemViewModel;

            if (item == null) 
                return;

            if (((Telerik.Windows.Controls.GridView.GridViewRow)e.Row).IsExpanded && Model.AutoLoading)
                item.Load();            
        }        
    }
}
