/*
 * Turns geofence view models and editor markers into WPF elements on one map layer, and removes
 * them again through the handle the map returns. AddGeofence dispatches by GeozoneType to a
 * drawing method for each shape. That method projects the zone's corners to screen pixels, sizes a
 * shape from them, places any polygon points relative to the north-west pixel, and appends a
 * centred name label. The map then anchors the whole group at the north-west location. Fill, label
 * text and label colour are bound to the view model, and each element's opacity is bound to this
 * drawer's Opacity, so changing those values updates drawn zones without drawing them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Map.Client.Drawing.Wpf;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.GeoZones.Layer
{
    /// <summary>
    /// Implements INotifyPropertyChanged itself because it is the binding source of the Opacity
    /// binding placed on every geofence element it draws.
    /// </summary>
    public class WpfGeoZoneDrawer : WpfDrawerBase, IGeoZoneDrawer, INotifyPropertyChanged
    {
        /// <summary>
        /// Every geofence and marker from this drawer is added to this single layer.
        /// </summary>
        private readonly ILayer _layer;
        private double _opacity;

        public WpfGeoZoneDrawer(IWpfMap map, ILayer layer) : base(map)
        {
            _layer = layer;
            // Zones start fully opaque.
            _opacity = 1.0;
        }

        public double Opacity
        {
            get => _opacity;
            // The setter always raises PropertyChanged, even when the value is unchanged, and that
            // event is what lets every element drawn with an Opacity binding pick up the new
            // value.
            set
            {
                _opacity = value;
                RaisePropertyChanged(nameof(Opacity));
            }
        }

        /// <summary>
        /// Returns the map's handle for the drawn group, or null when the geofence or its OuterArea
        /// is null, or when the shape method returned null because Map is null.
        /// </summary>
        public object AddGeofence(GeofenceViewModel geofence, bool isRealTime)
        {
            var area = geofence?.OuterArea;

            if (area == null)
            {
                return null;
            }

            var visuals = DrawGeofence(geofence);

            // The group is anchored at the OuterArea's north-west corner, and the polygon and
            // tunnel points are offset from the pixel of that same corner, so the shapes line up
            // with the zone.
            var center = new Location(area.Value.NorthLatitude, area.Value.WestLongitude);

            // An empty list, such as a zone too small to draw, is still handed to the map; only
            // null skips the add.
            return visuals != null ? Map.AddDrawingObjects(visuals, _layer, center) : null;
        }

        public object AddMarker(GeoZoneEditor.Marker marker)
        {
            var visual = DrawMarker(marker);

            // DrawMarker always returns an element, and its negative margin centres the circle on
            // marker.Location.
            return visual != null ? Map.AddDrawingObject(visual, _layer, marker.Location) : null;
        }

        public void Remove(object drawingObject)
        {
            // Takes the handle returned by AddGeofence or AddMarker, and does nothing when Map is
            // null.
            Map?.RemoveDrawingObject(drawingObject);
        }

        /// <summary>
        /// An unknown type gives an empty array, while the shape methods return null only when Map
        /// is null.
        /// </summary>
        private IEnumerable<FrameworkElement> DrawGeofence(GeofenceViewModel geofence)
        {
            switch (geofence.Type)
            {
                case GeozoneType.Ellipse:
                    return DrawEllipseGeofence(geofence);

                case GeozoneType.Rectangle:
                    return DrawRectangleGeofence(geofence);

                case GeozoneType.Polygon:
                    return DrawPolygonGeofence(geofence);

                case GeozoneType.Tunnel:
                    return DrawTunnelGeofence(geofence);

                case GeozoneType.Poi:
                    return DrawPoiGeofence(geofence);

                default:
                    return new FrameworkElement[0];
            }
        }

        private IEnumerable<FrameworkElement> DrawEllipseGeofence(GeofenceViewModel geofence)
        {
            if (Map == null)
            {
                return null;
            }

            List<FrameworkElement> visuals = new List<FrameworkElement>();

            // Shapes are always symmetrical => we only need to draw thanks to NorthWest and SouthEast locations
            var nw = geofence.NorthWest;
            var se = geofence.SouthEast;

            var topLeftPoint = Map.ToScreenCoordinates(nw);
            var bottomRightPoint = Map.ToScreenCoordinates(se);

            if (topLeftPoint == null || bottomRightPoint == null)
            {
                return new FrameworkElement[0];
            }

            // A zone under 20 pixels in either screen direction is skipped entirely, label
            // included. For example, corners at X 100 and 115 give a 15-pixel width and draw
            // nothing.
            if (Math.Abs(topLeftPoint.Value.X - bottomRightPoint.Value.X) < 20 ||
                Math.Abs(topLeftPoint.Value.Y - bottomRightPoint.Value.Y) < 20)
            {
                return new FrameworkElement[0];
            }

            // Width and height are max minus min, so the order of the corners doesn't matter. For
            // example, X values 300 and 120 give a width of 180.
            var mainShape = new Ellipse
            {
                Stroke = geofence.BorderStyle.Brush,
                StrokeThickness = geofence.BorderStyle.Thickness,
                StrokeDashArray = geofence.BorderStyle.StrokeDashCollection,
                Width = Math.Max(topLeftPoint.Value.X, bottomRightPoint.Value.X) -
                        Math.Min(topLeftPoint.Value.X, bottomRightPoint.Value.X),
                Height = Math.Max(topLeftPoint.Value.Y, bottomRightPoint.Value.Y) -
                         Math.Min(topLeftPoint.Value.Y, bottomRightPoint.Value.Y),
            };


            // Fill is bound to Brush rather than copied, so changing the view model's fill
            // recolours the zone without drawing it again.
            mainShape.SetBinding(Shape.FillProperty, new Binding(nameof(geofence.Brush)) {Source = geofence});
            mainShape.SetBinding(UIElement.OpacityProperty, new Binding(nameof(Opacity)) {Source = this});
            visuals.Add(mainShape);

            // With a dashed border, a Rectangle of the same size and border style is added as
            // well; it carries only the opacity binding and has no fill.
            if (geofence.BorderStyle.IsDashed)
            {
                var dashedShape = new Rectangle
                {
                    Stroke = geofence.BorderStyle.Brush,
                    StrokeThickness = geofence.BorderStyle.Thickness,
                    StrokeDashArray = geofence.BorderStyle.StrokeDashCollection,
                    Width = mainShape.Width,
                    Height = mainShape.Height,
                };
                dashedShape.SetBinding(UIElement.OpacityProperty, new Binding(nameof(Opacity)) {Source = this});
                visuals.Add(dashedShape);
            }

            // The label is centred inside the ellipse's pixel size.
            visuals.AddRange(DrawGeofenceTitle(geofence, mainShape.Width, mainShape.Height));

            return visuals;
        }

        /// <summary>
        /// Uses the same 20-pixel rule and sizing as the ellipse, but has no dashed overlay.
        /// </summary>
        private IEnumerable<FrameworkElement> DrawRectangleGeofence(GeofenceViewModel geofence)
        {
            if (Map == null)
            {
                return null;
            }

            List<FrameworkElement> visuals = new List<FrameworkElement>();


            // Shapes are always symmetrical => we only need to draw thanks to NorthWest and SouthEast locations
            var nw = geofence.NorthWest;
            var se = geofence.SouthEast;

            var topLeftPoint = Map.ToScreenCoordinates(nw);
            var bottomRightPoint = Map.ToScreenCoordinates(se);

            if (topLeftPoint == null || bottomRightPoint == null)
            {
                return new FrameworkElement[0];
            }

            if (Math.Abs(topLeftPoint.Value.X - bottomRightPoint.Value.X) < 20 ||
                Math.Abs(topLeftPoint.Value.Y - bottomRightPoint.Value.Y) < 20)
            {
                return new FrameworkElement[0];
            }

            Rectangle mainShape = new Rectangle
            {
                Stroke = geofence.BorderStyle.Brush,
                StrokeThickness = geofence.BorderStyle.Thickness,
                StrokeDashArray = geofence.BorderStyle.StrokeDashCollection,
                Width = Math.Max(topLeftPoint.Value.X, bottomRightPoint.Value.X) -
                        Math.Min(topLeftPoint.Value.X, bottomRightPoint.Value.X),
                Height = Math.Max(topLeftPoint.Value.Y, bottomRightPoint.Value.Y) -
                         Math.Min(topLeftPoint.Value.Y, bottomRightPoint.Value.Y),
            };

            mainShape.SetBinding(Shape.FillProperty, new Binding(nameof(geofence.Brush)) {Source = geofence});
            mainShape.SetBinding(UIElement.OpacityProperty, new Binding(nameof(Opacity)) {Source = this});
            visuals.Add(mainShape);

            visuals.AddRange(DrawGeofenceTitle(geofence, mainShape.Width, mainShape.Height));

            return visuals;
        }

        private IEnumerable<FrameworkElement> DrawPolygonGeofence(GeofenceViewModel geofence)
        {
            if (Map == null)
            {
                return null;
            }


            // Polygons are sized from the OuterArea bounding box rather than from NorthWest and
            // SouthEast.
            var extremes = geofence.OuterArea;
            if (extremes == null)
            {
                return new FrameworkElement[0];
            }

            var northMost = Map.ToScreenCoordinates(extremes.Value.NorthLatitude, extremes.Value.WestLongitude);
            var southMost = Map.ToScreenCoordinates(extremes.Value.SouthLatitude, extremes.Value.EastLongitude);

            if (northMost == null || southMost == null)
            {
                return new FrameworkElement[0];
            }

            // Size of the geofence
            var width = Math.Max(northMost.Value.X, southMost.Value.X) - Math.Min(northMost.Value.X, southMost.Value.X);
            var height = Math.Max(northMost.Value.Y, southMost.Value.Y) - Math.Min(northMost.Value.Y, southMost.Value.Y);

            // Both dimensions must reach 20 pixels, so a zone that is wide but only 10 pixels tall
            // draws nothing.
            if (width < 20 || height < 20)
            {
                return new FrameworkElement[0];
            }

            List<FrameworkElement> visuals = new List<FrameworkElement>();

            var mainShape = new Polygon
            {
                Stroke = geofence.BorderStyle.Brush,
                StrokeThickness = geofence.BorderStyle.Thickness,
                StrokeDashArray = geofence.BorderStyle.StrokeDashCollection,
            };

            var locations = geofence.DrawingLocations;
            // Any index past the end of the batch result falls back to a single conversion. Points
            // that still fail to convert are dropped, so the polygon may have fewer vertices than
            // locations.
            var screenPoints = Map.ToScreenCoordinatesBatch(locations, false);

            for (int i = 0; i < locations.Length; i++)
            {
                var location = locations[i];
                var point = i < screenPoints.Length ? screenPoints[i] : Map.ToScreenCoordinates(location);
                if (point != null)
                {
                    // Vertices are made relative to the north-west pixel because the group is
                    // anchored there. For example, a corner at (400,250) and a vertex at (460,310)
                    // give the point (60,60).
                    var arrowPoint = new System.Windows.Point(point.Value.X - northMost.Value.X,
                        point.Value.Y - northMost.Value.Y);
                    mainShape.Points.Add(arrowPoint);
                }
            }


            mainShape.SetBinding(Shape.FillProperty, new Binding(nameof(geofence.Brush)) {Source = geofence});
            mainShape.SetBinding(UIElement.OpacityProperty, new Binding(nameof(Opacity)) {Source = this});
            visuals.Add(mainShape);

            visuals.AddRange(DrawGeofenceTitle(geofence, width, height));

            return visuals;
        }

        /// <summary>
        /// Requires a non-empty Locations array but draws from DrawingLocations.
        /// </summary>
        private IEnumerable<FrameworkElement> DrawTunnelGeofence(GeofenceViewModel geofence)
        {
            if (Map == null)
            {
                return null;
            }

            if (geofence.Locations == null || geofence.Locations.Length == 0)
            {
                return new FrameworkElement[0];
            }

            var extremes = geofence.OuterArea;
            if (extremes == null)
            {
                return new FrameworkElement[0];
            }

            var northMost = Map.ToScreenCoordinates(extremes.Value.NorthLatitude, extremes.Value.WestLongitude);
            var southMost = Map.ToScreenCoordinates(extremes.Value.SouthLatitude, extremes.Value.EastLongitude);

            if (northMost == null || southMost == null)
            {
                return new FrameworkElement[0];
            }

            // Size of the geofence
            var width = Math.Max(northMost.Value.X, southMost.Value.X) - Math.Min(northMost.Value.X, southMost.Value.X);
            var height = Math.Max(northMost.Value.Y, southMost.Value.Y) - Math.Min(northMost.Value.Y, southMost.Value.Y);

            // Unlike the polygon check, a tunnel is dropped only when both width and height are
            // under 20 pixels. A long thin tunnel, for example 300 by 5 pixels, is still drawn.
            if (width < 20 && height < 20)
            {
                return new FrameworkElement[0];
            }

            List<FrameworkElement> visuals = new List<FrameworkElement>();

            var locations = geofence.DrawingLocations;
            List<System.Windows.Point> points = new List<System.Windows.Point>(locations.Length);
            // Each location is converted on its own; failed conversions are skipped, and the rest
            // keep their order.
            foreach (var location in locations)
            {
                var point = Map.ToScreenCoordinates(location);
                if (point != null)
                {
                    var arrowPoint = new System.Windows.Point(point.Value.X - northMost.Value.X,
                        point.Value.Y - northMost.Value.Y);
                    points.Add(arrowPoint);
                }
            }

            // Round joins and caps soften the corners of the outline. The Nonzero fill rule keeps
            // areas where the outline crosses itself filled instead of leaving holes.
            var mainShape = new Polygon
            {
                Stroke = geofence.BorderStyle.Brush,
                StrokeThickness = geofence.BorderStyle.Thickness,
                StrokeDashArray = geofence.BorderStyle.StrokeDashCollection,
                StrokeLineJoin =  PenLineJoin.Round,
                StrokeStartLineCap = PenLineCap.Round,
                StrokeEndLineCap = PenLineCap.Round,
                Points = new PointCollection(points),
                FillRule = FillRule.Nonzero,
            };


            mainShape.SetBinding(Shape.FillProperty, new Binding(nameof(geofence.Brush)) {Source = geofence});
            mainShape.SetBinding(UIElement.OpacityProperty, new Binding(nameof(Opacity)) {Source = this});
            visuals.Add(mainShape);

            visuals.AddRange(DrawGeofenceTitle(geofence, width, height));

            return visuals;
        }

        /// <summary>
        /// No minimum-size check applies, so the circle is drawn at any zoom; it is followed by a
        /// 16-pixel pin icon and the name label.
        /// </summary>
        private IEnumerable<FrameworkElement> DrawPoiGeofence(GeofenceViewModel geofence)
        {
            if (Map == null)
            {
                return null;
            }

            List<FrameworkElement> visuals = new List<FrameworkElement>();

            var topLeftPoint = Map.ToScreenCoordinates(geofence.NorthWest);
            var bottomRightPoint = Map.ToScreenCoordinates(geofence.SouthEast);

            if (topLeftPoint == null || bottomRightPoint == null)
            {
                return new FrameworkElement[0];
            }

            var width = Math.Max(topLeftPoint.Value.X, bottomRightPoint.Value.X) -
                        Math.Min(topLeftPoint.Value.X, bottomRightPoint.Value.X);
            var height = Math.Max(topLeftPoint.Value.Y, bottomRightPoint.Value.Y) -
                         Math.Min(topLeftPoint.Value.Y, bottomRightPoint.Value.Y);

            var mainShape = new Ellipse
            {
                Stroke = geofence.BorderStyle.Brush,
                StrokeThickness = geofence.BorderStyle.Thickness,
                StrokeDashArray = geofence.BorderStyle.StrokeDashCollection,
                Width = width,
                Height = height,
            };


            mainShape.SetBinding(Shape.FillProperty, new Binding(nameof(geofence.Brush)) {Source = geofence});
            mainShape.SetBinding(UIElement.OpacityProperty, new Binding(nameof(Opacity)) {Source = this});
            visuals.Add(mainShape);


            // POI PIN
            int iconSize = 16;

            // If OuterArea is null, the ellipse already built is discarded and nothing at all is
            // drawn.
            if (geofence.OuterArea == null)
            {
                return new FrameworkElement[0];
            }

            var center = GetCenterScreenPoint(geofence.OuterArea.Value);

            // The paddings are half the pixel distance from the north-west corner to the point
            // from GetCenterScreenPoint. For example, a corner at (100,200) and a point at
            // (160,140) give a margin of 30 by 30 for the icon.
            double leftPadding = (center.X - topLeftPoint.Value.X) / 2;
            double topPadding = (topLeftPoint.Value.Y - center.Y) / 2;

            ImageInfo icon = new ImageInfo()
            {
                Uri = new Uri("/Scout.Explorer.Modules.GeoZones;component/Images/LittleLogoOrange.png", UriKind.Relative),
                Size = new Size(iconSize, iconSize),
                Margin = new Thickness(leftPadding, topPadding, 0, 0),
                Origin = new Point(0.5, 0.5),
            };

            // RenderImage comes from WpfDrawerBase and turns the image description into an
            // element.
            FrameworkElement rendered = RenderImage(icon);
            visuals.Add(rendered);

            var title = DrawGeofenceTitle(geofence, mainShape.Width, mainShape.Height);

            visuals.AddRange(title);

            return visuals;
        }

        /// <summary>
        /// Projects the area's north-west and south-east corners and returns the point that lies
        /// the area's width to the right of and its height above the north-west pixel. For example,
        /// corners at (100,200) and (160,260) give (160,140). A failed projection gives (0,0).
        /// </summary>
        private Point GetCenterScreenPoint(Area area)
        {
            var topLeftPoint = new Location(area.NorthLatitude, area.WestLongitude);
            var bottomRightPoint = new Location(area.SouthLatitude, area.EastLongitude);

            var topLeftPixel = Map.ToScreenCoordinates(topLeftPoint);
            var bottomRightPixel = Map.ToScreenCoordinates(bottomRightPoint);

            if (topLeftPixel == null || bottomRightPixel == null)
            {
                return new Point();
            }

            var width = Math.Max(topLeftPixel.Value.X, bottomRightPixel.Value.X) -
                        Math.Min(topLeftPixel.Value.X, bottomRightPixel.Value.X);
            var height = Math.Max(topLeftPixel.Value.Y, bottomRightPixel.Value.Y) -
                         Math.Min(topLeftPixel.Value.Y, bottomRightPixel.Value.Y);

            return new Point(topLeftPixel.Value.X + width, topLeftPixel.Value.Y - height);
        }

        private IEnumerable<FrameworkElement> DrawGeofenceTitle(GeofenceViewModel geofence, double zoneWidth,
            double zoneHeight)
        {
            TextBlock lblDescription = new TextBlock();
            lblDescription.SetBinding(TextBlock.TextProperty, new Binding(nameof(geofence.Name)) {Source = geofence});
            lblDescription.SetBinding(UIElement.OpacityProperty, new Binding(nameof(Opacity)) {Source = this});

            // Measuring with unlimited space yields the label's natural size before layout, which
            // the centring below needs.
            lblDescription.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            double leftPadding = (zoneWidth - lblDescription.DesiredSize.Width) / 2;
            // The margin centres the label in the zone. For example, a 200 by 100 zone and a 60 by
            // 16 label give a margin of 70 by 42.
            double topPadding = (zoneHeight - lblDescription.DesiredSize.Height) / 2;
            lblDescription.Margin = new Thickness(leftPadding, topPadding, 0, 0);


            // A negative padding means the label is larger than the zone and spills past its fill,
            // so it gets a fixed white background and black text. Otherwise its text colour is
            // bound to the view model's NegativeBrush.
            if (leftPadding < 0 || topPadding < 0)
            {
                lblDescription.Background = Brushes.White;
                lblDescription.Foreground = Brushes.Black;
            }
            else
            {
                // bind properties only if we decided to put a binded property in the first place ...
                lblDescription.SetBinding(TextBlock.ForegroundProperty,
                    new Binding(nameof(geofence.NegativeBrush)) {Source = geofence});
            }


            return new List<FrameworkElement>() {lblDescription};
        }

        private FrameworkElement DrawMarker(Marker marker)
        {
            double radius = marker.Radius;
            // The diameter is odd, so the circle has a centre pixel. For example, a radius of 4
            // gives a 9-pixel circle.
            double diameter = radius * 2 + 1;

            Ellipse marker1 = new Ellipse
            {
                Stroke = new SolidColorBrush(marker.BorderColor),
                StrokeThickness = marker.BorderThickness,
                Fill = new SolidColorBrush(marker.Color),
                Width = diameter,
                Height = diameter,
                Margin = new Thickness(-radius, -radius, radius, radius),
            };

            // The maximum Z-index keeps markers above any zone element on the same panel.
            Panel.SetZIndex(marker1, Int32.MaxValue);

            return marker1;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Used by the Opacity setter; every Opacity binding in this class listens to this event.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Refresh()
        {
        }
    }
}
