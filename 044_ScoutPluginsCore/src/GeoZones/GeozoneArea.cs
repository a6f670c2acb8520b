/*
 * Holds one geozone's shape and decides whether a location lies inside it. The raw inputs
 * (locations, outer box, thickness) are stored as given. Reading any of them, reading
 * DrawingLocations, or calling Contains first runs Invalidate. Invalidate rebuilds the derived
 * outline and bounding box for the current type under a lock and marks them current; every setter
 * of an input clears that mark. Polygon and Measure zones use their locations as the outline,
 * tunnels are widened into a ring of offset points, POIs get a square box around their centre, and
 * other types trace their box corners. Contains applies a box test, then a test chosen by type.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.GeoZones
{
    /// <summary>
    /// Полигон области геозоны.
    /// </summary>
    public class GeozoneArea
    {
        /// <summary>
        /// Bounding box. For Polygon, Measure and Tunnel it is recomputed from the outline, for Poi
        /// it is rebuilt around its own centre, and for the remaining types it is the shape itself.
        /// </summary>
        private Area? _outerArea;
        /// <summary>
        /// Raw input points: polygon vertices, or the centreline of a tunnel.
        /// </summary>
        private Location[] _locations;
        /// <summary>
        /// For Tunnel this is the full width in metres, and half of it is offset to each side. For
        /// Poi it is the radius in metres used to size the box.
        /// </summary>
        private double? _thickness;
        /// <summary>
        /// Derived outline that Contains tests against and that DrawingLocations returns.
        /// </summary>
        private Location[] _drawingLocations;
        /// <summary>
        /// Segments from the last tunnel rebuild; only the Tunnel branch writes them.
        /// </summary>
        private TunnelSegment[] _tunnelSegments;
        /// <summary>
        /// True means the derived fields match the current inputs. Setters set it to false, and
        /// Invalidate sets it to true after rebuilding.
        /// </summary>
        private bool _isInvalidated;
        private readonly object _locker = new object();

        /// <summary>
        /// Starts with no outer box, so Rectangle-like types trace a default Area until one is set.
        /// </summary>
        public GeozoneArea(GeozoneType geozoneType)
        {
            GeozoneType = geozoneType;
            _locations = new Location[0];
            _drawingLocations = new Location[0];
        }

        /// <summary>
        /// The box and locations go straight into the fields so the OuterArea setter's type filter
        /// is bypassed. GeozoneType must be assigned before Thickness, because the Thickness setter
        /// drops the value unless the type is Tunnel or Poi. Null locations become an empty array.
        /// </summary>
        public GeozoneArea(GeozoneDto geozone)
        {
            if (geozone == null)
                throw new ArgumentNullException("geozone");

            _outerArea = geozone.OuterArea;
            _locations = geozone.Locations ?? new Location[0];
            _drawingLocations = new Location[0];

            GeozoneId = geozone.Id;
            GeozoneType = geozone.Type;
            Thickness = geozone.Thickness;
            Name = geozone.Name;
            IsVisible = geozone.IsVisible;
            Color = geozone.Color;
            Description = geozone.Description;
        }

        /// <summary>
        /// Same field mapping as the GeozoneDto constructor, with the same ordering requirement
        /// between Type and Thickness.
        /// </summary>
        public GeozoneArea(Core.Geofences.GeofenceDto geofence)
        {
            if (geofence == null)
                throw new ArgumentNullException("geofence");

            _outerArea = geofence.OuterArea;
            _locations = geofence.Locations ?? new Location[0];
            _drawingLocations = new Location[0];

            GeozoneId = geofence.Id;
            GeozoneType = geofence.Type;
            Thickness = geofence.Thickness;
            Name = geofence.Name;
            IsVisible = geofence.IsVisible;
            Color = geofence.Color;
            Description = geofence.Description;
        }

        public GeozoneType GeozoneType { get; set; }

        /// <summary>
        /// The getter rebuilds first, so for Polygon, Measure and Tunnel a value set here is
        /// replaced by the box of the outline. The setter silently ignores Measure and any unlisted
        /// type.
        /// </summary>
        public Area? OuterArea
        {
            get
            {
                Invalidate();
                return _outerArea;
            }
            set
            {
                if (GeozoneType == GeozoneType.Rectangle || GeozoneType == GeozoneType.Ellipse ||
                    GeozoneType == GeozoneType.Poi || GeozoneType == GeozoneType.Polygon || 
                    GeozoneType == GeozoneType.Tunnel)
                {
                    _outerArea = value;
                    _isInvalidated = false;
                }
            }
        }

        /// <summary>
        /// The setter keeps the given array itself and forces a rebuild on the next read.
        /// </summary>
        public Location[] Locations
        {
            get
            {
                Invalidate();
                return _locations;
            }
            set
            {
                _locations = value;
                _isInvalidated = false;
            }
        }

        /// <summary>
        /// Values for types other than Tunnel and Poi are discarded, and no rebuild is forced for
        /// them.
        /// </summary>
        public double? Thickness
        {
            get
            {
                Invalidate();
                return _thickness;
            }
            set
            {
                if (GeozoneType != GeozoneType.Tunnel && GeozoneType != GeozoneType.Poi)
                    return;

                _thickness = value;
                _isInvalidated = false;
            }
        }

        public int GeozoneId { get; set; }

        public bool IsVisible { get; set; }

        public Infrastructure.ScoutColor Color { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The Poi branch of the rebuild never assigns this, so it keeps whatever outline it held
        /// before.
        /// </summary>
        public Location[] DrawingLocations
        {
            get
            {
                Invalidate();
                return _drawingLocations;
            }
        }

        /// <summary>
        /// Returns false for a zone without a box. Otherwise the location must pass the box test
        /// and then the test for the type.
        /// </summary>
        public bool Contains(Location location)
        {
            // The outline is rebuilt first so that the cheap rectangle test runs against the
            // current box.
            Invalidate();
            var outerArea = _outerArea;
            // A zone that still has no box contains nothing.
            if (!outerArea.HasValue || !outerArea.Value.Contains(location))
                return false;

            switch (GeozoneType)
            {
                case GeozoneType.Ellipse:
                case GeozoneType.Poi:
                    return EllipseContainsLocation(outerArea.Value, location);

                case GeozoneType.Rectangle:
                    // For a rectangle, the box test above is the full answer.
                    return true;
                    
                case GeozoneType.Polygon:
                case GeozoneType.Measure:
                    // Reading DrawingLocations calls Invalidate again, which returns at once
                    // because the flag is already set.
                    return PolygonContainsLocation(DrawingLocations, location);

                case GeozoneType.Tunnel:
                    return TunnelContainsLocation(DrawingLocations, location);
            }

            // Any other type counts as containing every point inside its box.
            return true;
        }

        /// <summary>
        /// Rebuilds at most once per input change. The flag is checked again inside the lock, so
        /// concurrent readers that both saw a stale state do not rebuild twice.
        /// </summary>
        private void Invalidate()
        {
            if (_isInvalidated)
                return;

            lock (_locker)
            {
                if (_isInvalidated)
                    return;

                switch(GeozoneType)
                {
                    case GeozoneType.Polygon:
                    case GeozoneType.Measure:
                        _drawingLocations = _locations;
                        // The box is taken from the polygon vertices, so it always encloses the
                        // outline.
                        _outerArea = Area.GetOuterArea(_drawingLocations);
                        break;
                        
                        case GeozoneType.Tunnel:
                        // Tunnel rebuilds need both the centreline and the width; with a null
                        // thickness the width is 0.
                        _tunnelSegments = GetTunnelSegments(_locations, _thickness);
                        _drawingLocations = GetTunnelDrawingLocations(_tunnelSegments);
                        _outerArea = Area.GetOuterArea(_drawingLocations);
                        break;

                    case GeozoneType.Poi:
                        // Keeps the current box centre and resizes the box to the radius. For
                        // example, a 1 km box with Thickness 200 becomes a box extending 200 m
                        // from that centre in each direction.
                        if (_outerArea.HasValue)
                            _outerArea = GetPoiOuterArea(_outerArea.Value.GetCenter(), _thickness ?? 0);
                        break;
                        
                    default:
                        // Rectangle, Ellipse and other types trace the box clockwise from the
                        // north-west corner; with no box, a default Area is used.
                        var area = _outerArea ?? new Area();
                        _drawingLocations = new[]
                            {
                                new Location(area.NorthLatitude, area.WestLongitude),
                                new Location(area.NorthLatitude, area.EastLongitude),
                                new Location(area.SouthLatitude, area.EastLongitude),
                                new Location(area.SouthLatitude, area.WestLongitude),
                            };
                        break;
                }

                _isInvalidated = true;
            }
        }

        #region Static members

        /// <summary>
        /// Tests the ellipse inscribed in the box, working in degrees, using the polar form r² =
        /// b²/(1 − e²·cos²θ) around the box centre.
        /// </summary>
        private static bool EllipseContainsLocation(Area outerRect, Location location)
        {
            var outerRectCopy = outerRect;
            var centerLatitude = (outerRectCopy.NorthLatitude + outerRectCopy.SouthLatitude) / 2;
            var centerLongitude = (outerRectCopy.WestLongitude + outerRectCopy.EastLongitude) / 2;

            var deltaLatitude = Math.Abs(location.Latitude - centerLatitude);
            var deltaLongitude = Math.Abs(location.Longitude - centerLongitude);
            // A point at the centre is inside, and this avoids dividing by zero distance below.
            if (deltaLatitude <= double.Epsilon && deltaLongitude <= double.Epsilon)
                return true;

            var deltaLatitudeSquare = Math.Pow(deltaLatitude, 2);
            var deltaLongitudeSquare = Math.Pow(deltaLongitude, 2);
            // Very small deltas can square to zero, which would make v1 zero, so this second guard
            // catches them.
            if (deltaLatitudeSquare <= double.Epsilon && deltaLongitudeSquare <= double.Epsilon)
                return true;

            // v1 is the squared distance from the centre.
            var v1 = deltaLatitudeSquare + deltaLongitudeSquare;
            // The polar form measures the angle from the major axis, which is the latitude one for an upright box.
            var v2 = (Math.Abs(outerRectCopy.EastLongitude - outerRectCopy.WestLongitude) >= Math.Abs(outerRectCopy.NorthLatitude - outerRectCopy.SouthLatitude) ? deltaLongitudeSquare : deltaLatitudeSquare) / v1;

            var ewHalfExtent = Math.Abs(outerRectCopy.SouthLatitude - outerRectCopy.NorthLatitude) / 2;
            var nsHalfExtent = Math.Abs(outerRectCopy.EastLongitude - outerRectCopy.WestLongitude) / 2;
            
            var semiMajorExtent = nsHalfExtent > ewHalfExtent ? nsHalfExtent : ewHalfExtent;
            var semiMinorExtent = nsHalfExtent > ewHalfExtent ? ewHalfExtent : nsHalfExtent;
            
            // Here e holds the squared eccentricity, and v4 is the squared ellipse radius in the
            // point's direction.
            var e = 1.0 - Math.Pow(semiMinorExtent / semiMajorExtent, 2);
            var v4 = Math.Pow(semiMinorExtent, 2) / (1.0 - e*v2);

            // For example, with the box lat 0..2 and lng 0..4, a=2 and b=1, so e=0.75. The point
            // (1.9, 3.5) gives v1=3.06, v2≈0.735 and v4≈2.23, so it is outside.
            return v1 <= v4;
        }

        /// <summary>
        /// The outline is the first side followed by the reversed second side. Each quad pairs two
        /// consecutive points on one side with the mirrored points on the other side, so the quads
        /// cover both segments and joints.
        /// </summary>
        private static bool TunnelContainsLocation(IList<Location> drawingLocations, Location location)
        {
            if (drawingLocations == null)
                return false;

            if (drawingLocations.Count < 4)
                return false;

            // For k segments there are 4k points and 2k−1 quads. For example, 2 segments give 8
            // points and quads at i = 0, 1, 2, where i = 1 fills the joint.
            var n = (drawingLocations.Count - 1) / 2;
            for (var i = 0; i < n; ++i)
            {
                var x1 = drawingLocations[i];
                var x2 = drawingLocations[i + 1];
                var x3 = drawingLocations[drawingLocations.Count - i - 2];
                var x4 = drawingLocations[drawingLocations.Count - i - 1];
                
                if (PolygonContainsLocation(new[] { x1, x2, x3, x4 }, location))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the crossing-number test with a ray toward increasing longitude. Longitude is x and
        /// latitude is y. A point on an edge or vertex counts as inside, and a null or empty list
        /// contains nothing.
        /// </summary>
        private static bool PolygonContainsLocation(IList<Location> drawingLocations, Location location)
        {
            var contains = false;
            if (drawingLocations != null && drawingLocations.Count != 0)
            {
                // Starting from the last vertex makes the first edge the closing edge, from the
                // last vertex to the first.
                var p1 = drawingLocations[drawingLocations.Count - 1];
                var edge = new PolygonEdge(p1, p1);
                foreach (var point in drawingLocations)
                {
                    edge.StartPoint = edge.EndPoint;
                    edge.EndPoint = point;
                    switch (edge.GetEdgeType(location.Longitude, location.Latitude))
                    {
                        case PolygonEdge.PolygonEdgeType.Touching:
                            return true;
                        case PolygonEdge.PolygonEdgeType.Crossing:
                            // Each crossing flips the parity, so an odd count means the point is
                            // inside.
                            contains = !contains;
                            break;
                    }
                }
            }

            return contains;
        }

        /// <summary>
        /// Builds one segment per consecutive pair of locations, each with corners offset to both
        /// sides. Fewer than two locations yield no segments.
        /// </summary>
        private static TunnelSegment[] GetTunnelSegments(IList<Location> locations, double? thickness)
        {
            if (locations == null)
                return new TunnelSegment[0];
    
            var pnts = locations;
            var th = thickness ?? 0;
            var segs = new List<TunnelSegment>();

            // Each side is offset by half the width, in metres.
            var nl = th / 2;
            for (var i = 1; i < pnts.Count; ++i)
            {
                var p1 = pnts[i - 1];
                var p2 = pnts[i];

                // The offset is computed at each endpoint's own latitude, because the longitude
                // scale differs between the ends. A zero-length segment falls back to a default
                // Location.
                var v12 = CalcNormale(p1, p2, p1.Latitude, nl) ?? new Location();
                var v21 = CalcNormale(p1, p2, p2.Latitude, nl) ?? new Location();

                // The offset signs put p11 and p12 on one side and p13 and p14 on the other. For
                // example, on an eastward segment along the equator, p11 lies north and p13 lies
                // south.
                var p11 = new Location(p1.Latitude + v12.Latitude, p1.Longitude - v12.Longitude);
                var p12 = new Location(p2.Latitude + v21.Latitude, p2.Longitude - v21.Longitude);
                var p13 = new Location(p1.Latitude - v12.Latitude, p1.Longitude + v12.Longitude);
                var p14 = new Location(p2.Latitude - v21.Latitude, p2.Longitude + v21.Longitude);

                var seg = new TunnelSegment(p1, p2, p11, p12, p13, p14);
                segs.Add(seg);
            }

            return segs.ToArray();
        }

        /// <summary>
        /// Joins the segments into one closed outline: the first side runs forward, then the second
        /// side runs back. An empty input gives an empty array.
        /// </summary>
        private static Location[] GetTunnelDrawingLocations(IList<TunnelSegment> tunnelSegments)
        {
            var result1 = new List<Location>();
            var result2 = new List<Location>();
            for (var i = 0; i < tunnelSegments.Count; ++i)
            {
                var currentSegment = tunnelSegments[i];
                var p11 = currentSegment.PolygonPoint1;
                var p12 = currentSegment.PolygonPoint2;
                var p13 = currentSegment.PolygonPoint3;
                var p14 = currentSegment.PolygonPoint4;

                if (i > 0)
                {
                    var prevSegment = tunnelSegments[i - 1];
                    var p1 = prevSegment.TunnelPoint1;
                    var p2 = currentSegment.TunnelPoint1;
                    var p3 = currentSegment.TunnelPoint2;
                    // The side toward which the path turns is the inner side, where consecutive
                    // offset edges overlap. A straight continuation counts as a right turn; its
                    // parallel edges never intersect, so nothing is trimmed.
                    if (IsGeoVectorRightTurn(p1, p2, p3))
                    {
                        var r1 = result2[result2.Count - 2];
                        var r2 = result2[result2.Count - 1];

                        var x = GetGeoVectorsIntersection(r1, r2, p13, p14);
                        if (x.HasValue)
                        {
                            // Replaces both the previous segment's end and this segment's start
                            // with the crossing point, removing the overlap. If the edges do not
                            // cross, both points are kept.
                            result2[result2.Count - 1] = x.Value;
                            p13 = x.Value;
                        }
                    }
                    else
                    {
                        var r1 = result1[result1.Count - 2];
                        var r2 = result1[result1.Count - 1];

                        var x = GetGeoVectorsIntersection(r1, r2, p11, p12);
                        if (x.HasValue)
                        {
                            result1[result1.Count - 1] = x.Value;
                            p11 = x.Value;
                        }
                    }
                }

                result1.Add(p11);
                result1.Add(p12);
                result2.Add(p13);
                result2.Add(p14);
            }

            // Reversing the second side makes the merged outline walk around the tunnel instead of
            // zig-zagging across it.
            result2.Reverse();

            // Merge lists.
            var merged = new List<Location>();
            merged.AddRange(result1);
            merged.AddRange(result2);
            return merged.ToArray();
        }

        /// <summary>
        /// Returns the segment direction rotated by 90° and scaled so its length is the requested
        /// number of metres, expressed in degrees. Returns null for a zero-length segment.
        /// </summary>
        private static Location? CalcNormale(Location point1, Location point2, double baseLatitudeInDegrees, double normaleLengthInMeters)
        {
            // The distance is multiplied by 1000 to compare it with a length in metres.
            var len = GisHelper.CalcDistance(point1, point2, 3, 20) * 1000;
            if (Math.Abs(len) < double.Epsilon)
                return null;

            var t = normaleLengthInMeters / len;
            // Converts between latitude and longitude degrees at the base latitude, since a
            // longitude degree shrinks by cos(latitude).
            var pi180 = Math.Cos(baseLatitudeInDegrees * Math.PI / 180);
            var dlat = (point2.Latitude - point1.Latitude) * t;
            // For example, a 111 km segment along the equator with a 100 m normal gives t≈0.0009,
            // so the offset is about 0.0009° of latitude and 0 of longitude.
            return new Location((point2.Longitude - point1.Longitude) * t * pi180, dlat / pi180);
        }

        private static bool IsGeoVectorRightTurn(Location p1, Location p2, Location p3)
        {
            // Computes the negated cross product of (p2−p1) and (p3−p2), with x as longitude and y
            // as latitude. A result of zero or more means a clockwise turn or a straight line.
            return ((p2.Longitude - p1.Longitude)*(p2.Latitude - p3.Latitude) - (p2.Latitude - p1.Latitude)*(p2.Longitude - p3.Longitude)) >= 0;
        }

        /// <summary>
        /// Returns the crossing point of two segments only when each segment's endpoints lie
        /// strictly on opposite sides of the other segment's line.
        /// </summary>
        private static Location? GetGeoVectorsIntersection(Location start1, Location end1, Location start2, Location end2)
        {
            var vector1 = new Location(end1.Latitude - start1.Latitude, end1.Longitude - start1.Longitude);
            var vector2 = new Location(end2.Latitude - start2.Latitude, end2.Longitude - start2.Longitude);

            // Normal to line1, doesn't have to be normalized.
            var n1y = -vector1.Latitude;
            var n1x = vector1.Longitude;

            // Directed distance from origin = dot(p,n).
            var d1 = -(n1y*start1.Longitude + n1x*start1.Latitude);

            // The same for line2.
            var n2y = -vector2.Latitude;
            var n2x = vector2.Longitude;
            var d2 = -(n2y * start2.Longitude + n2x * start2.Latitude);

            // Test points against lines.
            var s1 = n2y * start1.Longitude + n2x * start1.Latitude + d2;
            var s2 = n2y * end1.Longitude + n2x * end1.Latitude + d2;
            var t1 = n1y * start2.Longitude + n1x * start2.Latitude + d1;
            var t2 = n1y * end2.Longitude + n1x * end2.Latitude + d1;

            // Segments don't cross (or are parallel or collinear).
            if (s1 * s2 >= 0 || t1 * t2 >= 0)
                return null;

            // u is the fraction along the first segment. For example, for (0,0)→(2,2) and
            // (0,2)→(2,0), s1=4 and s2=−4, so u=0.5 and the result is (1,1).
            var u = s1 / (s1 - s2);
            return new Location(start1.Latitude + u * vector1.Latitude, start1.Longitude + u * vector1.Longitude);
        }

        /// <summary>
        /// Builds a square box whose edges lie the radius away from the centre. The radius is
        /// converted to latitude and longitude degrees at the centre.
        /// </summary>
        public static Area GetPoiOuterArea(Location center, double radiusM)
        {
            var rKm = radiusM / 1000d;
            var sideLat = GisHelper.KmToLatitude(rKm, center, 3);
            var sideLng = GisHelper.KmToLongitude(rKm, center, 3);

            var northLat = center.Latitude + sideLat;
            var westLng = center.Longitude - sideLng;
            var southLat = center.Latitude - sideLat;
            var eastLng = center.Longitude + sideLng;

            return new Area(northLat, westLng, southLat, eastLng);
        }

        public static double GetRadiusFromAreaM(Area area)
        {
            // Measures the width of the north edge and multiplies it by 500, which halves it and
            // scales it by 1000 as for kilometres to metres. This recovers the radius from a
            // GetPoiOuterArea box.
            return GisHelper.CalcPreciseDistance(new Location(area.NorthLatitude, area.EastLongitude), new Location(area.NorthLatitude, area.WestLongitude), 3) * 500d;
        }
        
        /// <summary>
        /// A mutable edge that PolygonContainsLocation moves along the vertices, so one instance
        /// serves the whole walk.
        /// </summary>
        private sealed class PolygonEdge
        {
            public PolygonEdge(Location startPoint, Location endPoint)
            {
                StartPoint = startPoint;
                EndPoint = endPoint;
            }

            public Location StartPoint;

            public Location EndPoint;
            
            /// <summary>
            /// Exact matches with the endpoints are checked first. Otherwise the cross-product sign
            /// decides left or right; a collinear point is placed behind the start, beyond the end,
            /// or between them.
            /// </summary>
            private PolygonPointToEdgePosition Classify(double x, double y)
            {
                if ((Math.Abs(StartPoint.Longitude - x) < double.Epsilon) && (Math.Abs(StartPoint.Latitude - y) < double.Epsilon))
                    return PolygonPointToEdgePosition.Origin;

                if ((Math.Abs(EndPoint.Longitude - x) < double.Epsilon) && (Math.Abs(EndPoint.Latitude - y) < double.Epsilon))
                    return PolygonPointToEdgePosition.Destination;

                var dx = EndPoint.Longitude - StartPoint.Longitude;
                var dy = EndPoint.Latitude - StartPoint.Latitude;
                var dx1 = x - StartPoint.Longitude;
                var dy1 = y - StartPoint.Latitude;

                // s is positive when the point lies to the left of the directed edge.
                var s = dx*dy1 - dx1*dy;

                if (s > 0)
                    return PolygonPointToEdgePosition.Left;

                if (s < 0)
                    return PolygonPointToEdgePosition.Right;

                // For a collinear point, an opposite sign on either axis means it lies before the
                // start.
                if (((dx * dx1) < 0) || ((dy * dy1) < 0))
                    return PolygonPointToEdgePosition.Behind;

                if ((Math.Abs(dx) < Math.Abs(dx1)) || (Math.Abs(dy) < Math.Abs(dy1)))
                    return PolygonPointToEdgePosition.Beyond;
                
                return PolygonPointToEdgePosition.Between;
            }

            /// <summary>
            /// Classifies the edge relative to the eastward ray from (x, y). Only edges strictly to
            /// the right of the point that span y count as crossings.
            /// </summary>
            public PolygonEdgeType GetEdgeType(double x, double y)
            {
                switch (Classify(x, y))
                {
                    case PolygonPointToEdgePosition.Left:
                        // Upward edges include their top end and exclude their bottom end, and
                        // downward edges do the reverse. As a result, a ray passing through a
                        // shared vertex is counted once.
                        if ((StartPoint.Latitude < y) && (y <= EndPoint.Latitude))
                            return PolygonEdgeType.Crossing;
                        return PolygonEdgeType.Inessential;

                    case PolygonPointToEdgePosition.Right:
                        if ((EndPoint.Latitude < y) && (y <= StartPoint.Latitude))
                            return PolygonEdgeType.Crossing;
                        return PolygonEdgeType.Inessential;

                    case PolygonPointToEdgePosition.Between:
                    case PolygonPointToEdgePosition.Origin:
                    case PolygonPointToEdgePosition.Destination:
                        // A point on the edge or at an endpoint ends the test as inside.
                        return PolygonEdgeType.Touching;

                    default:
                        return PolygonEdgeType.Inessential;
                }
            }

            public enum PolygonEdgeType
            {
                Touching = 0,
                Crossing = 1,
                Inessential = 2,
            }

            private enum PolygonPointToEdgePosition
            {
                Left = 0,
                Right = 1,
                Beyond = 2, //!< Infinite after destination point.
                Behind = 3, //!< Infinite after start point.
                Between = 4, //!< Between start and end points.
                Origin = 5, //!< At start point.
                Destination = 6, //!< At end point.
            }
        }
        
        /// <summary>
        /// Holds one centreline step (TunnelPoint1 to TunnelPoint2) and its four offset corners.
        /// PolygonPoint1 and PolygonPoint2 lie on one side; PolygonPoint3 and PolygonPoint4 lie on
        /// the other.
        /// </summary>
        private struct TunnelSegment
        {
            public TunnelSegment(Location tunnelPoint1, Location tunnelPoint2, Location polygonPoint1, Location polygonPoint2, Location polygonPoint3, Location polygonPoint4)
            {
                TunnelPoint1 = tunnelPoint1;
                TunnelPoint2 = tunnelPoint2;
                PolygonPoint1 = polygonPoint1;
                PolygonPoint2 = polygonPoint2;
                PolygonPoint3 = polygonPoint3;
                PolygonPoint4 = polygonPoint4;
            }

            public readonly Location TunnelPoint1;
            public readonly Location TunnelPoint2;

            public readonly Location PolygonPoint1;
            public readonly Location PolygonPoint2;
            public readonly Location PolygonPoint3;
            public readonly Location PolygonPoint4;
        }

        #endregion
    }
}
