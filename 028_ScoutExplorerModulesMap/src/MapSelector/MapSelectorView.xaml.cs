/*
 * A toolbar item that shows a map: Model reads and writes DataContext as an IMap, the control
 * placed on the toolbar is this view itself, and its sort Order is fixed at 0.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.MapToolbar;

namespace Scout.Explorer.Modules.Map.MapSelector
{
    public partial class MapSelectorView : UserControl, IMapToolbarItem
    {
        public MapSelectorView()
        {
            InitializeComponent();
        }
        
        public IMap Model
        {
            get { return DataContext as IMap; }
            set
            {
                DataContext = value;
            }
        }

        public FrameworkElement Control
        {
            get { return this; }
        }

        public int Order
        {
            get { return 0; }
        }
    }
}
