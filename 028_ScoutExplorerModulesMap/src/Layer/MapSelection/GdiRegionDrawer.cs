/*
 * Draws a semi-transparent filled rectangle on a GDI map to mark a selection, and removes it
 * again. AddSelection turns two geographic corners into screen points and wraps a fill of that
 * rectangle in a drawing callback registered on the given layer. It returns the handle the map
 * gives back, which RemoveSelection passes back to the map. Both methods do nothing without a map.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;

namespace Scout.Explorer.Modules.Map.Layer.MapSelection
{
    public class GdiRegionDrawer : IMapSelectionDrawer
    {
        private readonly IGdiMap _map;
        private readonly ILayer _layer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GdiRegionDrawer(IGdiMap map, ILayer layer)
        {
            _map = map;
            _layer = layer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object AddSelection(Location pointA, Location pointB, System.Windows.Media.Color color, double opacity)
        {
            if (_map == null)
            {
                return null;
            }

            // Opacity scales the alpha channel, so 0.5 gives Floor(127.5) = 127; opacity outside 0
            // to 1 yields an alpha outside 0 to 255, which FromArgb rejects with an exception.
            System.Drawing.Color systemColor7 = System.Drawing.Color.FromArgb((int) Math.Floor(255*opacity), color.R, color.G, color.B);
            SolidBrush brush = new SolidBrush(systemColor7);

            // Corners are normalized whatever order they arrive in: A (10, 20) and B (5, 30) give
            // nw (10, 20) and se (5, 30).
            Location nw = new Location(Math.Max(pointA.Latitude, pointB.Latitude), Math.Min(pointA.Longitude, pointB.Longitude));
            Location se = new Location(Math.Min(pointA.Latitude, pointB.Latitude), Math.Max(pointA.Longitude, pointB.Longitude));
            // Screen points are computed once here and captured by the callback, so every draw
            // reuses them; if either point is null, the callback draws nothing.
            System.Windows.Point? nwScreenPoint = _map.ToScreenCoordinates(nw);
            System.Windows.Point? seScreenPoint = _map.ToScreenCoordinates(se);


            Action<System.Drawing.Graphics> drawAction = (graphics) =>
            {
                if (nwScreenPoint == null || seScreenPoint == null)
                {
                    return;
                }

                double width = Math.Max(nwScreenPoint.Value.X, seScreenPoint.Value.X) -
                               Math.Min(nwScreenPoint.Value.X, seScreenPoint.Value.X);
                double height = Math.Max(nwScreenPoint.Value.Y, seScreenPoint.Value.Y) -
                                Math.Min(nwScreenPoint.Value.Y, seScreenPoint.Value.Y);

                graphics.FillRectangle(brush,
                    (float) nwScreenPoint.Value.X, (float) nwScreenPoint.Value.Y,
                    (float) width, (float) height);
            };
            return _map.AddAnimatedDrawingObject(drawAction, _layer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveSelection(object drawingObject)
        {
            if (_map == null)
            {
                return;
            }

            _map.RemoveDrawingObject(drawingObject);
        }
    }
}
