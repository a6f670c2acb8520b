/*
 * Stores a zone as a list of latitude/longitude points plus an integer width, and tests whether a
 * point lies inside the closed shape those points outline. CheckPointInZone walks the points in
 * order and moves a private edge tester one edge at a time. It counts how many edges a ray from
 * the test point crosses, and an odd count means inside. The test reads only Coordinates,
 * comparing x with Lon and y with Lat.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Xml.Serialization;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class TunnelZone
    {
        private List<LatLon> _coordinates;
        private int _width;

        public List<LatLon> Coordinates
        {
            get { return _coordinates; }
            set { _coordinates = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Kept out of XML output; Coordinates and Width are the serialized state.
        /// </summary>
        [XmlIgnore]
        public LatLon SelectedPoint { get; set; }

        public TunnelZone()
        {
            // Starts with an empty list so AddPoint works at once; XmlSerializer also needs this
            // parameterless constructor.
            Coordinates = new List<LatLon>();
        }

        public void AddPoint(LatLon p)
        {
            Coordinates.Add(p);
        }

        public bool CheckPointInZone(double x, double y)
        {
           // Null or empty Coordinates leave this false.
           bool result = false;

            if (Coordinates != null && Coordinates.Count > 0)
            {
                // With both ends on the last vertex, the first Advance produces the closing edge
                // from last to first; for A,B,C the edges tested are C-A, A-B, B-C.
                EdgeCrossingTester segment = new EdgeCrossingTester(Coordinates[Coordinates.Count - 1], Coordinates[Coordinates.Count - 1]);

                foreach (LatLon point in Coordinates)
                {
                    segment.Advance(point);

                    EdgeCrossingTester.CrossingResult r = segment.ClassifyPoint(x, y);
                    // A point on any edge or vertex counts as inside and skips the remaining
                    // edges; each crossing flips the parity.
                    if (r == EdgeCrossingTester.CrossingResult.IsOn)
                        return true;
                    else if (r == EdgeCrossingTester.CrossingResult.IsIntersecting)
                        result = !result;
                }
            }

            // Example: for the square (0,0),(10,0),(10,10),(0,10) and point (5,5), only edge
            // (10,0)-(10,10) crosses, so this is true; for (15,5) nothing crosses.
            return result;
        
        }

        #region EdgeCrossingTester

        private class EdgeCrossingTester
        {
            private LatLon _startPoint;
            private LatLon _endPoint;

            public EdgeCrossingTester(LatLon startPoint, LatLon endPoint)
            {
                _startPoint = startPoint;
                _endPoint = endPoint;
            }

            public void Advance(LatLon p)
            {
                _startPoint = _endPoint;
                _endPoint = p;
            }


            public CrossingResult ClassifyPoint(double x, double y)
            {
                EdgeSide h = DefineLocationPointInPlane(x, y);

                switch (h)
                {
                    case EdgeSide.Left:
                        {
                            // Left of an edge with rising Lat means a ray toward larger Lon
                            // crosses it; the half-open range counts a vertex shared by two edges
                            // once and skips horizontal edges.
                            if ((_startPoint.Lat < y) && (y <= _endPoint.Lat))
                                return CrossingResult.IsIntersecting;
                            else
                                return CrossingResult.IsNotIntersecting;
                        }
                    case EdgeSide.Right:
                        {
                            if ((_endPoint.Lat < y) && (y <= _startPoint.Lat))
                                return CrossingResult.IsIntersecting;
                            else
                                return CrossingResult.IsNotIntersecting;
                        }
                    // Collinear points within the segment or at its ends lie on the boundary;
                    // Behind and Beyond fall to default and do not cross.
                    case EdgeSide.Between:
                    case EdgeSide.Origin:
                    case EdgeSide.Destination:
                        return CrossingResult.IsOn;
                    default:
                        return CrossingResult.IsNotIntersecting;
                }
            }

            #region DefineLocationPointInPlane

            private EdgeSide DefineLocationPointInPlane(double x, double y)
            {
                // Exact equality, so a point a rounding error away from a vertex goes on to the
                // cross-product test.
                if ((_startPoint.Lon == x) && (_startPoint.Lat == y))
                    return EdgeSide.Origin;

                else if ((_endPoint.Lon == x) && (_endPoint.Lat == y))
                    return EdgeSide.Destination;

                else
                {
                    LatLon s = _endPoint - _startPoint;
                    LatLon p = new LatLon() { Lon = x, Lat = y } - _startPoint;
                    // Cross product of edge vector s and point vector p; for edge (10,0)-(10,10)
                    // and point (5,5), d = 0*5 - (-5)*10 = 50.
                    double d = s.Lon * p.Lat - p.Lon * s.Lat;

                    // Positive puts the point left of the edge, negative puts it right, and zero
                    // puts it on the edge's line, which the remaining branches split.
                    if (d > 0)
                        return EdgeSide.Left;

                    else if (d < 0)
                        return EdgeSide.Right;

                    else if ((s.Lon * p.Lon < 0) || (s.Lat * p.Lat < 0))
                        return EdgeSide.Behind;

                    else if ((Math.Abs(s.Lon) < Math.Abs(p.Lon)) || (Math.Abs(s.Lat) < Math.Abs(p.Lat)))
                        return EdgeSide.Beyond;

                    else
                        return EdgeSide.Between;
                }
            }


            private enum EdgeSide
            {
                Left,
                Right,
                Beyond,
                Behind,
                Between,
                Origin,
                Destination
            }

            #endregion

            public enum CrossingResult
            {
                IsOn,
                IsIntersecting,
                IsNotIntersecting
            };
        }

        #endregion

    }
}
