/*
 * Holds map zones in two forms: groups of zones kept in a typed list, and polygons that test
 * whether a point lies inside them. AllZones flattens every group into one sequence of zones. A
 * polygon keeps its vertices in order and runs the even-odd rule. It walks each edge in turn,
 * flips its answer on every edge that an eastward ray from the point crosses, and returns true at
 * once if the point lies on an edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.Remoting.Messaging;
using System.Collections;
using System.Xml.Serialization;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class MapZoneGroupCollection : System.Collections.CollectionBase
    {
        public MapZoneGroup this[int index]
        {
            get
            {
                return (MapZoneGroup)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
        public void Add(MapZoneGroup zone)
        {
            List.Add(zone);
        }

        public void Remove(MapZoneGroup zone)
        {
            List.Remove(zone);
        }

        public IEnumerable<MapZone> AllZones()
        {
            // The result is lazy and keeps group order, then zone order within each group; a Zones
            // item that is not a MapZone throws only when that item is enumerated.
            return this.Cast<MapZoneGroup>().SelectMany(g => g.Zones.Cast<MapZone>(), (g, zone) => zone);
        }

    }

    public class PolygonZone
    {
        public List<LatLon> Coordinates { get; set; }
        [XmlIgnore]
        public LatLon SelectedPoint { get; set; }
        
        public PolygonZone()
        {
            Coordinates = new List<LatLon>();
        }
        public void AddPoint(LatLon p)
        {
            Coordinates.Add(p);
        }

        /// <summary>
        /// x is compared with longitude and y with latitude; a null or empty vertex list gives
        /// false.
        /// </summary>
        public bool CheckPointInZone(double x, double y)
        {
            bool result = false;

            if (Coordinates != null && Coordinates.Count > 0)
            {
                // Both ends start at the last vertex, so the first Advance forms the closing edge
                // from last to first; a square given as four points is tested as four edges.
                EdgeWalker p = new EdgeWalker(Coordinates[Coordinates.Count - 1],
                                              Coordinates[Coordinates.Count - 1]);

                foreach (LatLon a in Coordinates)
                {
                    p.Advance(a);

                    switch (p.Classify(x, y))
                    {
                        case EdgeWalker.CrossingResult.Border:
                            return true;
                        case EdgeWalker.CrossingResult.Crossing:
                            // Each crossing flips inside and outside, so an odd count means the
                            // point is inside.
                            result = !result;
                            break;
                        default:
                            //nothing to do
                            break;
                    }
                }
            }
            return result;
        }

        private class EdgeWalker
        {
            private LatLon A;
            private LatLon B;

            public EdgeWalker(LatLon a, LatLon b)
            {
                A = a;
                B = b;
            }

            /// <summary>
            /// Slides the edge forward: the old end becomes the start and the new vertex becomes
            /// the end.
            /// </summary>
            public void Advance(LatLon a)
            {
                A = B;
                B = a;
            }

            /// <summary>
            /// Counts a crossing when the point lies west of an upward edge or a downward edge.
            /// Example: A(Lon 0, Lat 0), B(0, 10) and point (-5, 5) give Left, and 0 &lt; 5 &lt;=
            /// 10 gives Crossing. The half-open latitude range counts a vertex shared by two edges
            /// only once.
            /// </summary>
            public CrossingResult Classify(double x, double y)
            {
                switch (CheckRangeAndAngle(x, y))
                {
                    case LineSide.Left:
                        if (A.Lat < y && y <= B.Lat)
                            return CrossingResult.Crossing;
                        break;
                    case LineSide.Right:
                        if (B.Lat < y && y <= A.Lat)
                            return CrossingResult.Crossing;
                        break;
                    case LineSide.BetweenAB:
                    case LineSide.AIsHit:
                    case LineSide.BIsHit:
                        return CrossingResult.Border;
                    default:
                        return CrossingResult.Outside;
                }

                // Reached when the side test passed but the point's latitude is outside the edge's
                // span.
                return CrossingResult.Outside;
            }

            /// <summary>
            /// Vertex hits use exact double equality, so a point a tiny distance off a vertex goes
            /// through the cross-product test instead.
            /// </summary>
            private LineSide CheckRangeAndAngle(double x, double y)
            {
                if (A.Lon == x && A.Lat == y)
                    return LineSide.AIsHit;
                if (B.Lon == x && B.Lat == y)
                    return LineSide.BIsHit;

                LatLon V = B - A;
                LatLon VP = new LatLon { Lon = x, Lat = y } - A;

                //check if K is left or right side or colinear with AB
                double k = V.Lon * VP.Lat - VP.Lon * V.Lat;
                if (k > 0)
                    return LineSide.Left;
                if (k < 0)
                    return LineSide.Right;

                // Collinear case: an opposite sign on either axis puts the point before A.
                if (V.Lon * VP.Lon < 0 || V.Lat * VP.Lat < 0)
                    return LineSide.Behind;

                // A larger offset than the edge on either axis puts the point beyond B.
                if (Math.Abs(V.Lon) < Math.Abs(VP.Lon) || Math.Abs(V.Lat) < Math.Abs(VP.Lat))
                    return LineSide.InFront;

                return LineSide.BetweenAB;
            }

            private enum LineSide
            {
                Left,
                Right,
                Behind,
                InFront,
                BetweenAB,
                AIsHit,
                BIsHit
            }

            public enum CrossingResult
            {
                Crossing,
                Border,
                Outside
            }
        }
    }
}
