/*
 * Picks the ComboBox item template for a map entry: file maps get FileMapTemplate, and any other
 * BaseMapItem gets AtlasTemplate.
 */
using Scout.Explorer.Maps.IngitMap.Settings.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Maps.IngitMap.Settings
{
    /// <summary>
    /// Simple template selector for FileMap/Atlas selection in ComboBox
    /// </summary>
    public class MapItemTemplateSelector : DataTemplateSelector
    {

        public DataTemplate FileMapTemplate { get; set; }
        public DataTemplate AtlasTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var mapItem = item as BaseMapItem;
            if (null == mapItem)
            {
                // Null or non-map items get no template.
                return null;
            }

            if (mapItem is FileMapItem)
            {
                return FileMapTemplate;
            }
            // Any subclass other than FileMapItem lands here, so a new map type would show with
            // the atlas template.
            return AtlasTemplate;
        }
    }
}
