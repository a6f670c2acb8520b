using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.MapToolbar;

namespace Scout.Explorer.Modules.Map.MapToolbar
{
    /// <summary>
    /// Interaction logic for MapSelectorView.xaml
    /// </summary>
    public partial class MapSelectorView: IMapToolbarItem
    {
        /// <summary>
        /// Map selector toolbar item; Order 2 places it among the other toolbar items.
        /// </summary>
        public MapSelectorView()
        {
            InitializeComponent();
        }

        #region IMapToolbarControl Members

        public IMap Model
        {
            get { return (DataContext as IMap); }
            set { DataContext = value; }
        }

        public FrameworkElement Control
        {
            get { return this; }
        }

        public int Order
        {
            get { return 2; }
        }

        #endregion

        /// <summary>
        /// Resetting the template selector forces every item's template to be chosen again, so the
        /// selected/not-selected look follows the new selection.
        /// </summary>
        private void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //microsoft bug! if you change collection on the fly, collection can be broken! THIS IS A HACK to fix the bug!!
            var dataTemplateSelector = MapComboBox.ItemTemplateSelector;
            MapComboBox.ItemTemplateSelector = null;
            MapComboBox.ItemTemplateSelector = dataTemplateSelector;
        }
    }
}
