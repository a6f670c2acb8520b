/*
 * Estimates the area of a closed ring of geographic points by sweeping horizontal scan lines from
 * the lowest to the highest latitude. The points are first turned into directed sides, with one
 * extra side closing the ring. Each scan line is intersected with those sides and the crossings
 * are sorted by longitude. The spans between neighbouring crossings that a winding count places
 * inside the ring are merged and measured. Each span's length is multiplied by a fixed strip
 * height and added to the total. The token is checked throughout, and a cancellation seen by the
 * main loop returns null instead of a partial sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Scout.Infrastructure.Geo;
using Scout.Platform.Library.Collections;

namespace Scout.Explorer.Modules.SquareMeasure
{
    public static class SquareMeasureModel
    {
        /// <summary>
        /// Public entry point. A missing token becomes CancellationToken.None, so the sweep then
        /// cannot be cancelled.
        /// </summary>
        public static double? GetSquareHa(IReadOnlyList<Location> locations, CancellationToken? cancellation = null)
        {
            return CountPolygonAreaHa(locations, cancellation ?? CancellationToken.None);
        }

        /// <summary>
        /// A directed side from Point1 to Point2; its direction decides the sign it adds to the
        /// winding count in ScanLineCicle.
        /// </summary>
        private struct AcEdge
        {
            #region Properties

            public Location Point1;
            public Location Point2;

            #endregion

            #region Constructors

            public AcEdge(Location point1, Location point2)
            {
                Point1 = point1;
                Point2 = point2;
            }

            #endregion
        }

        /// <summary>
        /// Pairs a scan-line crossing with the side that produced it, so the side's direction is
        /// still at hand after the crossings are sorted by longitude.
        /// </summary>
        private struct AcEdgePoint
        {
            #region Properties

            public Location Point;
            public readonly AcEdge Edge;

            #endregion

            #region Constructors

            public AcEdgePoint(Location point, AcEdge edge)
            {
                Point = point;
                Edge = edge;
            }

            #endregion
        }

        /// <summary>
        /// One longitude span of a scan line that lies inside the ring; its length becomes that
        /// line's share of the area.
        /// </summary>
        private class AreaSegment
        {
            public AreaSegment(double beginLongitude, double endLongitude)
            {
                BeginLongitude = beginLongitude;
                EndLongitude = endLongitude;
            }

            #region Properties

            public double BeginLongitude { get; }
            public double EndLongitude { get; }

            #endregion
        }

        /// <summary>
        /// Latitude step between scan lines, in degrees; halving it doubles the number of lines and
        /// the work.
        /// </summary>
        static private readonly double ScanLineDeltaGrad = 2.2457875e-06;
        /// <summary>
        /// Strip height credited to each scan line: 111319.5 × 2.2457875e-06 ≈ 0.25.
        /// </summary>
        static private readonly double ScanLineDeltaMeters = 111319.5 * ScanLineDeltaGrad;
        /// <summary>
        /// Decimal places passed to the distance call and used to round each span's contribution.
        /// </summary>
        static private readonly int ScanLineAccuracyPlacesCount = 8;

        private static double? CountPolygonAreaHa(IReadOnlyList<Location> locations, CancellationToken cancellation)
        {
            // Null input gives null, kept apart from the 0 returned for a ring of fewer than three
            // points.
            if (locations == null)
                return null;
            if (locations.Count < 3)
                return 0;
            if (cancellation.IsCancellationRequested)
                return null;

            // Bounding box of all points. Its latitude range bounds the sweep, and its longitude
            // range gives each scan line its ends, so every side crossing falls within the line.
            double minLat = double.MaxValue;
            double maxLat = double.MinValue;
            double minLon = double.MaxValue;
            double maxLon = double.MinValue;
            foreach (var point in locations)
            {
                minLat = Math.Min(minLat, point.Latitude);
                maxLat = Math.Max(maxLat, point.Latitude);
                minLon = Math.Min(minLon, point.Longitude);
                maxLon = Math.Max(maxLon, point.Longitude);
            }
            // n points give n sides, the last one leading back to the first point.
            var edges = ConvertLocationsToEdges(locations);
            double? result = 0;
            var scanLineBaseLatitude = minLat;
            var scanLinePoint1 = new Location(scanLineBaseLatitude, minLon);
            var scanLinePoint2 = new Location(scanLineBaseLatitude, maxLon);
            // The do-while runs at least once. Points that all share one latitude still get a scan
            // line, but no side crosses it under the half-open test, so the result is 0.
            do
            {
                if (cancellation.IsCancellationRequested)
                    return null;

                // пересчитываем пересечения линий сканирования и сторон многоугольника
                List<AreaSegment> areaOnScanLine = ScanLineCicle(edges, minLat, scanLinePoint1, scanLinePoint2, cancellation);
                if (areaOnScanLine != null && areaOnScanLine.Count > 0)
                {
                    // после сортировки следует добавить суммарную площадь участков, принадлежащих области
                    foreach (var areaSegment in areaOnScanLine)
                    {
                        if (cancellation.IsCancellationRequested)
                            return null;
                        if (areaSegment == null)
                            continue;
                        // Both span ends are placed on the current scan line, because minLat is
                        // advanced each pass and holds the sweep position rather than the box
                        // minimum.
                        Location p1 = new Location(minLat, areaSegment.BeginLongitude);
                        Location p2 = new Location(minLat, areaSegment.EndLongitude);
                        // The span length from the distance call is scaled by 1000 and by the
                        // strip height, then by 0.0001. Example: a distance of 0.4 gives 0.4 ×
                        // 1000 × 0.25 = 100, and 100 × 0.0001 = 0.01 is added.
                        var distance = GisHelper.CalcDistance(p1, p2, ScanLineAccuracyPlacesCount) * 1000 * ScanLineDeltaMeters;
                        result += Math.Round(distance * 0.0001, ScanLineAccuracyPlacesCount);
                    }
                }

                // Moves the sweep up one step and rebuilds the scan line's ends at the new
                // latitude, keeping the box's longitude range.
                minLat += ScanLineDeltaGrad;
                scanLinePoint1 = new Location(minLat, minLon);
                scanLinePoint2 = new Location(minLat, maxLon);
            } while (minLat <= maxLat);
            return result;
        }

        /// <summary>
        /// Returns the longitude spans of one scan line that lie inside the ring. Null sides give
        /// an empty list, and a cancellation returns whatever spans were collected so far.
        /// </summary>
        private static List<AreaSegment> ScanLineCicle(IReadOnlyList<AcEdge> edges, double scanLineBaseLatitude, Location scanLinePoint1, Location scanLinePoint2, CancellationToken cancellation)
        {
            if (edges == null)
                return new List<AreaSegment>();

            List<AreaSegment> area = new List<AreaSegment>(edges.Count);

            List<AcEdgePoint> borderIntersectionPoints = new List<AcEdgePoint>(edges.Count);
            foreach (var edge in edges)
            {
                if (cancellation.IsCancellationRequested)
                    return area;
                // Half-open test: a side counts only if one end is at or above the line and the
                // other is strictly below. Horizontal sides never count, and a vertex lying on the
                // line between a side from below and a side going up is counted once, not twice.
                if ((edge.Point1.Latitude >= scanLineBaseLatitude && edge.Point2.Latitude < scanLineBaseLatitude)
                    || (edge.Point2.Latitude >= scanLineBaseLatitude && edge.Point1.Latitude < scanLineBaseLatitude))
                {
                    // The segment test can still reject a crossing, in which case that side adds
                    // nothing.
                    Location? intersectionPoint = GetGeoVectorsIntersection(edge.Point1, edge.Point2, scanLinePoint1, scanLinePoint2);
                    if (intersectionPoint != null)
                        borderIntersectionPoints.Add(new AcEdgePoint(intersectionPoint.Value, edge));
                }
            }
            // сортируем по долготе - получаем массив точек пересечения сторон многоугольника и линии сканирования с направлением обхода (=>> положительная, =<< отрицательная)
            borderIntersectionPoints = borderIntersectionPoints.OrderBy(x => x.Point.Longitude).ToList();
            // The inside span being built; it is flushed into area when a gap follows it.
            AreaSegment areaSegmentOnScanLine = null;
            // Each adjacent pair of sorted crossings bounds one candidate span, so fewer than two
            // crossings give no spans.
            for (var Element = 1; Element < borderIntersectionPoints.Count; Element++)
            {
                if (cancellation.IsCancellationRequested)
                    return area;
                var beforeBorder = borderIntersectionPoints[Element - 1].Point;
                var afterBorder = borderIntersectionPoints[Element].Point;
                // точка, принадлежащая участку сканирования
                var longitude = ((afterBorder.Longitude - beforeBorder.Longitude) / 2) + beforeBorder.Longitude;
                // Example: crossings at longitude 10 and 14 put the test point at longitude 12 on
                // the current line.
                Location pointOnScanLine = new Location(scanLineBaseLatitude, longitude);
                // проверяем принаследит ли участок полю
                List<AcEdge> edgesBelowScanLineBaseLatitude = new List<AcEdge>(borderIntersectionPoints.Count);
                // Collects the side behind every crossing west of the test point; only those sides
                // are counted.
                foreach (var pointOfIntersection in borderIntersectionPoints)
                {
                    var point = pointOfIntersection.Point;
                    if (point.Longitude < pointOnScanLine.Longitude)
                        edgesBelowScanLineBaseLatitude.Add(pointOfIntersection.Edge);
                }
                // Each collected side adds +1 or −1 depending on which side of it the test point
                // lies. For a point outside the ring, the western sides run in opposite directions
                // and cancel to 0, so the span is dropped.
                int sideCounter = 0;
                foreach (AcEdge edgeBelow in edgesBelowScanLineBaseLatitude)
                {
                    if (cancellation.IsCancellationRequested)
                        return area;
                    if (IsGeoVectorRightTurn(pointOnScanLine, edgeBelow.Point1, edgeBelow.Point2))
                        sideCounter--;
                    else
                        sideCounter++;
                }
                if (sideCounter != 0)
                {
                    var newArea = new AreaSegment(beforeBorder.Longitude, afterBorder.Longitude);
                    // скрепляем смежные участки (участки возникают из-за разделения линии сканирования границами многоугольника)
                    if (areaSegmentOnScanLine != null)
                    {
                        // Spans from consecutive pairs share their middle crossing, so an inside
                        // span directly after another has an identical boundary and the epsilon
                        // test joins them. Example: [10,12] then [12,15] become [10,15], while
                        // [10,12] then [14,15] flush [10,12] and start [14,15].
                        if (Math.Abs(areaSegmentOnScanLine.EndLongitude - newArea.BeginLongitude) < double.Epsilon)
                            areaSegmentOnScanLine = new AreaSegment(areaSegmentOnScanLine.BeginLongitude, newArea.EndLongitude);
                        else
                        {
                            area.Add(areaSegmentOnScanLine);
                            areaSegmentOnScanLine = newArea;
                        }
                    }
                    else
                        areaSegmentOnScanLine = newArea;
                }
            }
            // Flushes the last open span, which the loop never adds itself.
            if (areaSegmentOnScanLine != null)
                area.Add(areaSegmentOnScanLine);
            return new List<AreaSegment>(area);
        }

        // Is Right Turn
        private static bool IsGeoVectorRightTurn(Location p1, Location p2, Location p3)
        {
            // Sign of the cross product of (p2 − p1) and (p2 − p3), with longitude as x and
            // latitude as y. A zero result, where p3 is in line with p1 and p2, counts as a right
            // turn and so subtracts from the counter.
            return (((p2.Longitude - p1.Longitude) * (p2.Latitude - p3.Latitude)) - ((p2.Latitude - p1.Latitude) * (p2.Longitude - p3.Longitude)) >= 0);
        }

        /// <summary>
        /// Each segment is written as a line A·lon + B·lat + C = 0. D11 and D12 are the values of
        /// the first segment's ends on the second line, and D21 and D22 the reverse. A positive
        /// product means both ends lie on one side, giving null, while an end exactly on the line
        /// (value 0) still counts. v is the fraction along the first segment where its value
        /// reaches zero.
        /// </summary>
        private static Location? GetGeoVectorsIntersection(Location start1, Location end1, Location start2, Location end2)
        {
            Location line1 = new Location(end1.Latitude - start1.Latitude, end1.Longitude - start1.Longitude);
            Location line2 = new Location(end2.Latitude - start2.Latitude, end2.Longitude - start2.Longitude);
            var A1 = -line1.Latitude;
            var B1 = line1.Longitude;
            var C1 = -((A1 * start1.Longitude) + (B1 * start1.Latitude));
            var A2 = -line2.Latitude;
            var B2 = line2.Longitude;
            var C2 = -((A2 * start2.Longitude) + (B2 * start2.Latitude));
            var D11 = (A2 * start1.Longitude) + (B2 * start1.Latitude) + C2;
            var D12 = (A2 * end1.Longitude) + (B2 * end1.Latitude) + C2;
            var D21 = (A1 * start2.Longitude) + (B1 * start2.Latitude) + C1;
            var D22 = (A1 * end2.Longitude) + (B1 * end2.Latitude) + C1;
            // Example with (lat, lon) points: side (0,0)→(2,2) against the line at latitude 1 from
            // longitude −5 to 5 gives D11 = −10, D12 = 10, D21 = 12 and D22 = −8. Both products
            // are negative, so v = −10/(−20) = 0.5 and the result is (1,1).
            if (((D11 * D12) > 0) || ((D21 * D22) > 0))
            {
                return null;
            }
            var v = D11 / (D11 - D12);
            return new Location(start1.Latitude + (v * line1.Latitude), start1.Longitude + (v * line1.Longitude));
        }

        #region Helpers

        // метод конвертирует список точек в список ребер (замыкает геометрию)
        private static IReadOnlyList<AcEdge> ConvertLocationsToEdges(IReadOnlyList<Location> points)
        {
            // Fewer than two points form no side, so null comes back; the area routine calls this
            // only with three or more.
            if (points == null || points.Count < 2)
                return null;
            var edgeList = new List<AcEdge>(points.Count);
            for (int curPoint = 1; curPoint < points.Count; curPoint++)
            {
                Location before = points[curPoint - 1];
                Location after = points[curPoint];
                edgeList.Add(new AcEdge(before, after));
            }
            // A ring whose last point repeats the first gets a zero-length closing side here,
            // which the half-open test never counts.
            edgeList.Add(new AcEdge(points[points.Count - 1], points[0]));
            return new ReadOnlyList<AcEdge>(edgeList);
        }

        #endregion
    }
}
