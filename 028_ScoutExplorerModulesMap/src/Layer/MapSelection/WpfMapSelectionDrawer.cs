/*
 * Draws the selection as a WPF rectangle on a WPF map. The two corner locations are ordered into
 * north-west and south-east, then converted to screen pixels to size the rectangle. The rectangle
 * is anchored at the north-west location, and the handle the map returns is what RemoveSelection
 * later receives.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.Map.Layer.MapSelection
{
    internal class WpfMapSelectionDrawer : IMapSelectionDrawer
    {
        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WpfMapSelectionDrawer(IWpfMap map, ILayer layer)
        {
            _map = map;
            _layer = layer;
        }

        #endregion

        #region Private Fields

        private readonly IWpfMap _map;
        private readonly ILayer _layer;

        #endregion

        #region IMapSelectionDrawer Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object AddSelection(Location pointA, Location pointB, Color color, double opacity)
        {
            var map = _map;
            if (map == null)
            {
                return null;
            }

            var rectangle = new Rectangle
                            {
                                Fill = new SolidColorBrush(color),
                                Opacity = opacity
                            };
            // Example: pointA (50, 15) and pointB (49, 14) give topLeft (50, 14) and bottomRight
            // (49, 15).
            var topLeft = new Location(Math.Max(pointA.Latitude, pointB.Latitude), Math.Min(pointA.Longitude, pointB.Longitude));
            var bottomRight = new Location(Math.Min(pointA.Latitude, pointB.Latitude), Math.Max(pointA.Longitude, pointB.Longitude));
            var topLeftPoint = map.ToScreenCoordinates(topLeft);
            var bottomRightPoint = map.ToScreenCoordinates(bottomRight);
            // If either corner can't be projected, the rectangle is still added, but without an
            // explicit size.
            if (topLeftPoint != null && bottomRightPoint != null)
            {
                // Width and height are absolute pixel differences, so they are never negative.
                rectangle.Width = Math.Max(topLeftPoint.Value.X, bottomRightPoint.Value.X) - Math.Min(topLeftPoint.Value.X, bottomRightPoint.Value.X);
                rectangle.Height = Math.Max(topLeftPoint.Value.Y, bottomRightPoint.Value.Y) - Math.Min(topLeftPoint.Value.Y, bottomRightPoint.Value.Y);
            }

            return _map.AddDrawingObject(rectangle, _layer, topLeft);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveSelection(object drawingObject)
        {
            var map = _map;
            if (map != null)
            {
                map.RemoveDrawingObject(drawingObject);
            }
        }

        #endregion
    }
}
