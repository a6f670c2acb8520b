/*
 * Picks the IsSelected or IsNotSelected template for each map item by comparing its Id with the
 * selected item of the first map MapsController returns.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Modules.Map.MapToolbar
{
    public class MapItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate IsSelected { get; set; }
        public DataTemplate IsNotSelected { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var mapItem = item as IMapItem;
            if (mapItem == null)
                return null;
            var selectedMapItem = MapsController.Instance.GetAllMaps().FirstOrDefault()?.SelectedMapItem;
            // Non-map items, no maps, or no selected item all return null, so neither template is
            // chosen.
            if (selectedMapItem == null)
                return null;

            return mapItem.Id == selectedMapItem.Id ? IsSelected : IsNotSelected;
        }
    }
}
