/*
 * Draws distance points and lines on a GDI map by turning GdiDrawerBase render methods into
 * callbacks and registering them as drawing objects owned by the layer; the handles returned by
 * the map are what RemoveObjects later passes back.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Drawing.Gdi;
using Scout.Plugins.Map.Client.Map.Gdi;

namespace Scout.Explorer.Modules.DistanceMeasure.Layer
{
    public class GdiDistanceDrawer : GdiDrawerBase, IDistanceDrawer
    {
        private readonly DistanceMeasureLayer _layer;

        public GdiDistanceDrawer(IGdiMap map,DistanceMeasureLayer layer) :
            base(map)
        {
            _layer = layer;
        }

        public object DrawDistancePoint(EllipseInfo ellipseInfo, Location location)
        {
            var drawPointMethod = RenderEllipse(ellipseInfo,location);
            // The render method is called with null as its second argument; the returned handle
            // identifies the object for removal.
            return Map.AddDrawingObject(g => drawPointMethod(g, null), _layer);
        }

        public object DrawDistanceLine(LineInfo lineInfo, Location begin, Location end)
        {
            var drawPointMethod = RenderLine(lineInfo, begin, end);
            // The line handle is returned inside a List<object>, whereas DrawDistancePoint returns
            // the handle itself.
            var result = new List<object>
            {
                Map.AddDrawingObject(g => drawPointMethod(g, null), _layer)
            };

            return result;
        }

        public void RemoveObjects(IEnumerable<object> objects)
        {
            Map.RemoveDrawingObject(objects);
        }
    }
}
