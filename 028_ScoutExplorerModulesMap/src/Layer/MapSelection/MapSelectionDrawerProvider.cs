/*
 * Chooses the selection drawer that matches the map's graphics system: WPF maps get a
 * WpfMapSelectionDrawer, GDI maps a GdiRegionDrawer, and any other type yields null, which callers
 * must check.
 */
using Scout.Plugins.Core.Client;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.Map.Layer.MapSelection
{
    internal static class MapSelectionDrawerProvider
    {
        internal static IMapSelectionDrawer CreateDrawer(IMap map, ILayer layer)
        {
            if (map.GraphicSystemType == GraphicSystemType.Wpf)
            {
                // The cast assumes a map reporting Wpf implements IWpfMap; otherwise it throws
                // InvalidCastException.
                return new WpfMapSelectionDrawer((IWpfMap)map, layer);
            }
            if (map.GraphicSystemType == GraphicSystemType.Gdi)
            {
                return new GdiRegionDrawer((IGdiMap) map, layer);
            }

            return null;
        }
    }
}
