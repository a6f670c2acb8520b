/*
 * Chooses the drawer for the map's graphics system and casts the map to the matching WPF or GDI
 * interface; any other system yields null, and the layer then skips all drawing.
 */
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.DistanceMeasure.Layer
{
    internal static class DrawerProvider
    {
        internal static IDistanceDrawer CreateDrawer(IMap map,DistanceMeasureLayer layer)
        {
            switch (map.GraphicSystemType)
            {
                case GraphicSystemType.Wpf:
                    return new WpfDistanceDrawer((IWpfMap)map,layer);
                case GraphicSystemType.Gdi:
                    return new GdiDistanceDrawer((IGdiMap)map,layer);
            }

            return null;
        }
    }
}
