using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Drawing.Gdi;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map.Gdi;

namespace Scout.Explorer.Modules.GeoZones.Layer
{
    /// <summary>
    /// Draws geofences and editor markers on a GDI map (CityGuide, Ingit): each zone is a filled
    /// outline, each marker a small circle. The GDI map repaints from its list of drawing methods,
    /// so a change of Opacity shows on the drawings added after it and on the next Refresh.
    /// </summary>
    public class GdiGeoZoneDrawer : GdiDrawerBase, IGeoZoneDrawer
    {
        /// <summary>
        /// Ellipses and POI circles are drawn as outlines of this many points.
        /// </summary>
        private const int EllipsePointsCount = 72;

        private readonly ILayer _layer;

        public GdiGeoZoneDrawer(IGdiMap map, ILayer layer) : base(map)
        {
            _layer = layer;
            Opacity = 1.0;
        }

        public double Opacity { get; set; }

        public object AddGeofence(GeofenceViewModel geofence, bool isRealTime)
        {
            var locations = GetOutline(geofence);
            if (locations.Length < 2)
                return null;

            var border = new LineInfo { Color = geofence.Color, StrokeThickness = isRealTime ? 2 : 1 };
            var render = RenderPolygon(new PolygonInfo
            {
                Locations = locations,
                Border = border,
                BackgroundColor = geofence.Color,
                // The zone's fill is half as opaque as the layer, so the map stays readable under it.
                BackgroundOpacity = Opacity / 2
            });
            return Map.AddDrawingObject(g => render(g, null), _layer);
        }

        public object AddMarker(Marker marker)
        {
            var render = RenderEllipse(new EllipseInfo
            {
                Size = new Size(marker.Radius * 2, marker.Radius * 2),
                Fill = marker.Color,
                Stroke = new LineInfo { Color = marker.BorderColor, StrokeThickness = marker.BorderThickness }
            }, marker.Location);
            return Map.AddDrawingObject(g => render(g, null), _layer);
        }

        public void Remove(object drawingObject)
        {
            if (drawingObject != null)
                Map.RemoveDrawingObject(drawingObject);
        }

        public void Refresh()
        {
            Map.EnqueueRefresh();
        }

        /// <summary>
        /// Polygons and corridors have their outline already worked out by the zone's area;
        /// rectangles, ellipses and POIs are built from the zone's bounding box.
        /// </summary>
        private static Location[] GetOutline(GeofenceViewModel geofence)
        {
            var outerArea = geofence.OuterArea;
            switch (geofence.Type)
            {
                case GeozoneType.Ellipse:
                case GeozoneType.Poi:
                    return outerArea.HasValue ? GetEllipse(outerArea.Value) : new Location[0];
                case GeozoneType.Polygon:
                case GeozoneType.Tunnel:
                    return geofence.DrawingLocations ?? new Location[0];
                default:
                    if (!outerArea.HasValue)
                        return new Location[0];
                    var area = outerArea.Value;
                    return new[]
                    {
                        new Location(area.NorthLatitude, area.WestLongitude),
                        new Location(area.NorthLatitude, area.EastLongitude),
                        new Location(area.SouthLatitude, area.EastLongitude),
                        new Location(area.SouthLatitude, area.WestLongitude)
                    };
            }
        }

        private static Location[] GetEllipse(Area area)
        {
            var centerLatitude = (area.NorthLatitude + area.SouthLatitude) / 2;
            var centerLongitude = (area.WestLongitude + area.EastLongitude) / 2;
            var radiusLatitude = (area.NorthLatitude - area.SouthLatitude) / 2;
            var radiusLongitude = (area.EastLongitude - area.WestLongitude) / 2;
            return Enumerable.Range(0, EllipsePointsCount)
                .Select(i => 2 * Math.PI * i / EllipsePointsCount)
                .Select(angle => new Location(centerLatitude + radiusLatitude * Math.Sin(angle),
                    centerLongitude + radiusLongitude * Math.Cos(angle)))
                .ToArray();
        }
    }
}
