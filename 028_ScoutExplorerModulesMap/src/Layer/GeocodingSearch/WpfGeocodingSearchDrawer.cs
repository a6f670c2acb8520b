/*
 * Turns forward-geocoding results into WPF elements on a map. Polygons become filled outlines,
 * lines become chains of segments, and one shared image marks a location. Each shape is built in
 * pixels relative to the screen position of its object's north-west corner, then anchored at that
 * corner's geographic location through the map. The map returns a handle that Erase later passes
 * back. Because shape pixels depend on the current zoom, the owning layer erases and redraws them
 * when the zoom changes. The brushes and the marker image are static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.ForwardGeocoding;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Drawing.Wpf;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.Map.Layer.GeocodingSearch
{
    internal sealed class WpfGeocodingSearchDrawer : WpfDrawerBase, IGeocodingSearchDrawer
    {
        #region Static Fields

        private static readonly SolidColorBrush StrokeBrush;
        private static readonly SolidColorBrush FillBrush;
        private readonly ILayer _layer;
        private static readonly Image Marker;

        #endregion

        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        static WpfGeocodingSearchDrawer()
        {
            // The stroke is fully opaque. The fill uses the same RGB values with alpha 26 of 255,
            // so areas stay mostly see-through.
            StrokeBrush = new SolidColorBrush(Color.FromArgb(255, 33, 99, 144));
            FillBrush = new SolidColorBrush(Color.FromArgb(26, 33, 99, 144));
            Marker = CreateMarkerDrawing();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WpfGeocodingSearchDrawer(IWpfMap map, ILayer layer) : base(map)
        {
            _layer = layer;
        }

        #endregion

        #region Public Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object DrawGeoObject(ForwardGeocodingGeoObject geoObject)
        {
            // Both the outer area and the location list are required. If either is missing, or the
            // type is neither Polygon nor Line, nothing is drawn and null is returned.
            var area = geoObject.OuterArea;
            if (!area.HasValue || geoObject.Locations == null)
            {
                return null;
            }

            // Copied into a List so the shape builders get an indexed IList.
            var locations = new List<Location>(geoObject.Locations);
            FrameworkElement element;
            if (geoObject.Type == ForwardGeocodingGeoObjectType.Polygon)
            {
                element = CreatePolygon(area.Value, locations, Map);
            }
            else if (geoObject.Type == ForwardGeocodingGeoObjectType.Line)
            {
                element = CreateLine(area.Value, locations, Map);
            }
            else
            {
                return null;
            }

            // Shape points are offsets from this corner's screen position, so the element is
            // anchored at the same corner.
            var leftTopLocation = new Location(area.Value.NorthLatitude, area.Value.WestLongitude);
            return DrawElementAt(leftTopLocation, element);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object DrawMarker(Location location)
        {
            // With no image source there is nothing to show, so null is returned.
            if (Marker.Source == null)
            {
                return null;
            }

            // A single static Image serves every marker, so any earlier placement of it is removed
            // before it is added at the new location.
            Erase(Marker);
            return DrawElementAt(location, Marker);
        }

        /// <summary>
        /// drawnObject is whatever was handed to the map's removal: a handle from DrawElementAt, or
        /// the shared Image in DrawMarker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Erase(object drawnObject)
        {
            Map.RemoveDrawingObject(drawnObject);
        }

        #endregion

        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object DrawElementAt(Location location, FrameworkElement element)
        {
            return Map.AddDrawingObject(element, _layer, location);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FrameworkElement CreateLine(Area area, IList<Location> locations, IMap map)
        {
            // Both corners must project onto the screen. The south-east corner is used only for
            // this check.
            var leftTopCornerLocation = map.ToScreenCoordinates(area.NorthLatitude, area.WestLongitude);
            var rightBottomCornerLocation = map.ToScreenCoordinates(area.SouthLatitude, area.EastLongitude);
            if (!leftTopCornerLocation.HasValue || !rightBottomCornerLocation.HasValue)
            {
                return null;
            }

            // If the batch result is shorter than the list, the remaining locations are converted
            // one at a time. Locations that still can't be converted are skipped.
            var locationCoordinates = map.ToScreenCoordinatesBatch(locations, false);
            if (locationCoordinates == null)
            {
                return null;
            }

            var points = new List<Point>(locations.Count);
            for (var i = 0; i < locations.Count; ++i)
            {
                var location = locations[i];
                var locationCoordinate = i < locationCoordinates.Length ? locationCoordinates[i] : map.ToScreenCoordinates(location);
                if (locationCoordinate != null)
                {
                    // Example: with the corner at screen (200, 150) and a location at (230, 170),
                    // the point inside the element is (30, 20).
                    var point = new Point(locationCoordinate.Value.X - leftTopCornerLocation.Value.X, locationCoordinate.Value.Y - leftTopCornerLocation.Value.Y);
                    points.Add(point);
                }
            }

            var pattern = new Canvas();
            // N points give N - 1 segments of width 2. With fewer than two points, the canvas
            // stays empty.
            for (var i = 0; i < points.Count - 1; ++i)
            {
                var line = new Line
                           {
                               Stroke = StrokeBrush,
                               StrokeThickness = 2,
                               X1 = points[i].X,
                               Y1 = points[i].Y,
                               X2 = points[i + 1].X,
                               Y2 = points[i + 1].Y
                           };
                pattern.Children.Add(line);
            }

            return pattern;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FrameworkElement CreatePolygon(Area area, IList<Location> locations, IMap map)
        {
            var leftTopCornerLocation = map.ToScreenCoordinates(area.NorthLatitude, area.WestLongitude);
            var rightBottomCornerLocation = map.ToScreenCoordinates(area.SouthLatitude, area.EastLongitude);
            if (!leftTopCornerLocation.HasValue || !rightBottomCornerLocation.HasValue)
            {
                return null;
            }

            var locationCoordinates = map.ToScreenCoordinatesBatch(locations, false);
            if (locationCoordinates == null)
            {
                return null;
            }

            var points = new List<Point>(locations.Count);
            for (var i = 0; i < locations.Count; ++i)
            {
                var location = locations[i];
                var locationCoordinate = i < locationCoordinates.Length ? locationCoordinates[i] : map.ToScreenCoordinates(location);
                if (locationCoordinate != null)
                {
                    var point = new Point(locationCoordinate.Value.X - leftTopCornerLocation.Value.X, locationCoordinate.Value.Y - leftTopCornerLocation.Value.Y);
                    points.Add(point);
                }
            }

            return new Polygon
                   {
                       Stroke = StrokeBrush,
                       StrokeThickness = 2,
                       Fill = FillBrush,
                       Points = new PointCollection(points)
                   };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Image CreateMarkerDrawing()
        {
            // Relative pack URI pointing to an image resource in this assembly.
            var image = new BitmapImage(new Uri(@"/Scout.Explorer.Modules.Map;component/Icons/Search/search_result.png", UriKind.Relative));
            // The negative margin moves the image left by half its width and up by its full
            // height, so its bottom centre sits on the location. For example, a 32 by 40 image
            // gets the margin (-16, -40, 0, 0).
            return new Image
                   {
                       Source = image,
                       Margin = new Thickness(-image.Width / 2, -image.Height, 0, 0)
                   };
        }

        #endregion
    }
}
