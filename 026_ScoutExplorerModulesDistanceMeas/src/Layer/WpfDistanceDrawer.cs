/*
 * Draws distance points and lines on a WPF map by building shapes with WpfDrawerBase and adding
 * them to the map under the layer; removal hands the returned handles back to the map.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Drawing.Wpf;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.DistanceMeasure.Layer
{
    public class WpfDistanceDrawer : WpfDrawerBase, IDistanceDrawer
    {
        private readonly DistanceMeasureLayer _layer;

        public WpfDistanceDrawer(IWpfMap map, DistanceMeasureLayer layer) :
            base(map)
        {
            _layer = layer;
        }
    
        public object DrawDistancePoint( EllipseInfo ellipseInfo,Location location)
        {
            var outShape = RenderEllipse(ellipseInfo);
            // The ellipse shape is placed at the given location on the map.
            return Map.AddDrawingObject(outShape, _layer, location);
        }

        public object DrawDistanceLine(LineInfo lineInfo, Location begin, Location end)
        {
            var arrow = RenderLine(lineInfo, begin, end);
            // No location is passed here; the line's ends are already given to RenderLine as begin
            // and end.
            return Map.AddDrawingObject(arrow, _layer, null);
        }

        public void RemoveObjects(IEnumerable<object> objects)
        {
            Map.RemoveDrawingObject(objects);
        }
    }
}
