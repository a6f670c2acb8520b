/*
 * Clusters screen items into groups and gives each group an outline. BuildGroups first splits the
 * items into a quadtree by screen position. CreateGroups then walks that tree bottom-up, merging
 * items whose areas overlap into Group objects once enough units gather. Groups that lie well
 * inside a node are set aside, so only items near node borders are reconsidered higher up. Each
 * resulting Group gets matching screen and geo outline points: PerformPolygon orders the member
 * centers around the topmost one, and CorrectPolygon trims that sequence to a convex ring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Infrastructure.Geo;

namespace Scout.Explorer.Modules.Units.Grouping
{
    /// <summary>
    /// Has no fields; every method works only on its arguments, so one instance can serve repeated
    /// calls.
    /// </summary>
    internal class GroupBuilder
    {
        /// <summary>
        /// Turn direction that CheckPoint reports for three screen points; because screen Y grows
        /// downward, Right is a clockwise turn as seen on screen.
        /// </summary>
        public enum Position
        {
            Left = -1,
            Right = 1,
            Equal = 0
        }

        /// <summary>
        /// A null or empty item list, or a null area, makes BuildTree return null, so the early
        /// exit runs before items[0] is read. Only Group instances are returned; single QuadItems
        /// that never merged are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Group[] BuildGroups(int minUnitCount, IList<QuadItem> items, QuadScreenArea screenArea)
        {
            QuadTreeNode tree = BuildTree(minUnitCount, items, screenArea);
            if (tree == null) return new Group[0];

            // The largest item radius is passed down so CreateGroups can tell how far inside a
            // node's edges a group must sit to be final.
            double maxRadius = items[0].Radius;
            for (int i = 1; i < items.Count; i++)
                if (maxRadius < items[i].Radius) maxRadius = items[i].Radius;

            GroupingResult groupingResult = CreateGroups(minUnitCount, tree, maxRadius);

            List<Group> groups = new List<Group>();
            foreach (var groupedItem in groupingResult.GroupedItems)
            {
                Group group = groupedItem as Group;
                if (group != null)
                {
                    PerformConvexPolygon(group);
                    groups.Add(group);
                }
            }
            // Groups finalised inside lower nodes sit in AlreadyGroupedItems, while groups still
            // near the root's border stay in GroupedItems, so both lists are collected.
            foreach (var alreadyGroupedItem in groupingResult.AlreadyGroupedItems)
            {
                Group group = alreadyGroupedItem as Group;
                if (group != null)
                {
                    PerformConvexPolygon(group);
                    groups.Add(group);
                }
            }
            return groups.ToArray();
        }

        /// <summary>
        /// Fills the geo and screen arrays index by index, so GeoPoints[k] and ScreenPoints[k]
        /// describe the same outline vertex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PerformConvexPolygon(Group group)
        {
            LocationPoint[] points = PerformPolygon(group);
            LocationPoint[] correctedPoints = CorrectPolygon(points);
            Location[] locations = new Location[correctedPoints.Length];
            Point[] screenPoints = new Point[correctedPoints.Length];
            for (int i = 0; i < correctedPoints.Length; i++)
            {
                locations[i] = correctedPoints[i].Location;
                screenPoints[i] = correctedPoints[i].Point;
            }
            group.ScreenPoints = screenPoints;
            group.GeoPoints = locations;
        }

        /// <summary>
        /// Orders member centers into a rough loop around the topmost point. Example: sorted
        /// A(5,0), B(8,2), C(2,3), D(6,5) gives [A, B, D, C]: B and D have X of at least 5 and fill
        /// from the front, while C fills from the back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LocationPoint[] PerformPolygon(Group group)
        {
            if (group == null || group.Items == null || group.Items.Length == 0) return new LocationPoint[0];

            List<LocationPoint> points = group.Items.Select(t => new LocationPoint()
            {
                Location = new Location(t.GeoArea.Center.Latitude, t.GeoArea.Center.Longitude),
                Point = new Point(t.ScreenArea.Center.X, t.ScreenArea.Center.Y)
            }).ToList();

            LocationPoint[] polygon = new LocationPoint[points.Count];
            int firstIndex = 0;
            int lastIndex = points.Count - 1;
            // Ascending screen Y puts the topmost center first; the order of equal-Y points is not
            // fixed by List.Sort.
            points.Sort(ComparePointsByY);
            polygon[firstIndex] = points[0];
            firstIndex++;
            LocationPoint sensor = polygon[0];
            // Points on the first point's right fill forward by rising Y, and the rest fill
            // backward, so read forward they come back up by falling Y and close the loop.
            for (int i = 1; i < points.Count; i++)
            {
                if (points[i].Point.X >= sensor.Point.X)
                {
                    polygon[firstIndex] = points[i];
                    firstIndex++;
                }
                else
                {
                    polygon[lastIndex] = points[i];
                    lastIndex--;
                }
            }
            return polygon;
        }

        /// <summary>
        /// Turns the ordered loop into a convex outline using a deque whose front and back both
        /// hold the most recently accepted point. For four or more inputs the returned array starts
        /// and ends with the same point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LocationPoint[] CorrectPolygon(LocationPoint[] points)
        {
            if (points == null) return new LocationPoint[0];
            // Three or fewer points are already convex and are returned as given, without a
            // repeated closing point.
            if (points.Length < 4) return points;

            var pointsList = new LinkedList<LocationPoint>();
            int i = 2;
            // The first two points are ordered so that they and the third make a right turn, which
            // every later test relies on.
            if (CheckPoint(points[0], points[1], points[2]) == Position.Right)
            {
                pointsList.AddLast(points[0]);
                pointsList.AddLast(points[1]);
            }
            else
            {
                pointsList.AddLast(points[1]);
                pointsList.AddLast(points[0]);
            }

            // The third point goes at both ends, so the deque starts as a closed triangle.
            pointsList.AddLast(points[2]);
            pointsList.AddFirst(points[2]);

            while (i + 1 < points.Length)
            {
                i++;
                // A point that turns no Left against either the front edge or the back edge lies
                // inside the current outline and is skipped.
                while (CheckPoint(points[i], pointsList.First.Value, pointsList.First.Next.Value) !=
                       Position.Left && CheckPoint(pointsList.Last.Previous.Value, pointsList.Last.Value, points[i]) !=
                       Position.Left)
                {
                    i++;
                    if(i >= points.Length) break;
                }

                // The skip loop may run past the last point, and points[i] below must not be read
                // then.
                if(i >= points.Length) break;

                // Back points are popped until the new point makes a right turn with the last
                // edge, so the outline stays convex on that side.
                while (CheckPoint(pointsList.Last.Previous.Value, pointsList.Last.Value, points[i]) !=
                       Position.Right)
                {
                    pointsList.RemoveLast();
                }

                pointsList.AddLast(points[i]);
                // The same trimming runs on the front before the point is also pushed there,
                // keeping it at both ends.
                while (CheckPoint(points[i], pointsList.First.Value,
                           pointsList.First.Next.Value) != Position.Right)
                {
                    pointsList.RemoveFirst();
                }
                pointsList.AddFirst(points[i]);
            }

            return pointsList.ToArray();
        }

        /// <summary>
        /// Splits the area into quadrants until a node has fewer than minUnitCount items or is no
        /// bigger than its largest item. Empty quadrants become null children.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private QuadTreeNode BuildTree(int minUnitCount, IList<QuadItem> items, QuadScreenArea screenArea)
        {
            if (items == null || items.Count == 0 || screenArea == null)
                return null;

            if (items.Count < minUnitCount)
            {
                return new QuadTreeNode(screenArea, items);
            }

            // Appending 0 keeps Max from throwing on an empty sequence and keeps the value at
            // least 0.
            double maxRadius = items.Select(item => item.Radius).Concat(new double[] { 0 }).Max();
            if (screenArea.Radius <= maxRadius)
            {
                return new QuadTreeNode(screenArea, items);
            }

            List<QuadItem> northWestItems = new List<QuadItem>();
            List<QuadItem> northEastItems = new List<QuadItem>();
            List<QuadItem> southWestItems = new List<QuadItem>();
            List<QuadItem> southEastItems = new List<QuadItem>();

            foreach (QuadItem item in items)
            {
                // Each item goes to exactly one quadrant by its center, so no item is counted
                // twice.
                Quarter quarter = item.GetQuarter(screenArea);
                switch (quarter)
                {
                    case Quarter.NorthWest:
                        northWestItems.Add(item);
                        break;
                    case Quarter.NorthEast:
                        northEastItems.Add(item);
                        break;
                    case Quarter.SouthWest:
                        southWestItems.Add(item);
                        break;
                    case Quarter.SouthEast:
                        southEastItems.Add(item);
                        break;
                }
            }

            // Children are stored as NorthWest, NorthEast, SouthWest, SouthEast; CreateGroups
            // visits them in that order.
            QuadTreeNode node = new QuadTreeNode(screenArea) { Nodes = new QuadTreeNode[4] };

            // Child bounds split at the floored center, and the east and south halves start one
            // unit further. Example: Left 0, Right 9, center X 4.5 gives 0..4 and 5..9 with no
            // overlap.
            node.Nodes[0] = BuildTree(minUnitCount, northWestItems,
                                      new QuadScreenArea(screenArea.Top,
                                                            Convert.ToInt32(Math.Floor(screenArea.Center.Y)),
                                                            screenArea.Left,
                                                            Convert.ToInt32(Math.Floor(screenArea.Center.X))));
            node.Nodes[1] = BuildTree(minUnitCount, northEastItems,
                                      new QuadScreenArea(screenArea.Top, Convert.ToInt32(Math.Floor(screenArea.Center.Y)),
                                                            Convert.ToInt32(Math.Floor(screenArea.Center.X)) + 1,
                                                            screenArea.Right));
            node.Nodes[2] = BuildTree(minUnitCount, southWestItems,
                                      new QuadScreenArea(Convert.ToInt32(Math.Floor(screenArea.Center.Y)) + 1,
                                                            screenArea.Bottom,
                                                            screenArea.Left,
                                                            Convert.ToInt32(Math.Floor(screenArea.Center.X))));
            node.Nodes[3] = BuildTree(minUnitCount, southEastItems,
                                      new QuadScreenArea(Convert.ToInt32(Math.Floor(screenArea.Center.Y)) + 1,
                                                            screenArea.Bottom,
                                                            Convert.ToInt32(Math.Floor(screenArea.Center.X)) + 1,
                                                            screenArea.Right));

            return node;
        }

        /// <summary>
        /// Works post-order: children's results are merged first, so a leaf's units can join
        /// neighbours from sibling quadrants at the parent level.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private GroupingResult CreateGroups(int minUnitsInGroup, QuadTreeNode tree, double maxRadius)
        {
            GroupingResult result = new GroupingResult();
            if (tree.Nodes != null)
            {
                foreach (QuadTreeNode quadTreeNode in tree.Nodes)
                {
                    if (quadTreeNode != null)
                    {
                        GroupingResult nodeResult = CreateGroups(minUnitsInGroup, quadTreeNode,
                                                                 maxRadius);
                        result.AlreadyGroupedItems.AddRange(nodeResult.AlreadyGroupedItems);
                        result.GroupedItems.AddRange(nodeResult.GroupedItems);
                    }
                }
            }
            else
            {
                result.GroupedItems.AddRange(tree.Units);
            }

            // When too few units remain here, no merge could reach the minimum, so the lists pass
            // up unchanged.
            if (GetCountItems(result.GroupedItems) < minUnitsInGroup) return result;

            //group agglomeration
            int i = 0;
            // Repeated until no item can merge. Each merge removes at least two entries and adds
            // one, so the list shrinks and the loop ends.
            while (i < result.GroupedItems.Count)
            {
                List<IGroupedItem> intersect = new List<IGroupedItem>();
                for (int j = 0; j < result.GroupedItems.Count; j++)
                {
                    if (i == j) continue;
                    if (result.GroupedItems[i].Intersect(result.GroupedItems[j]))
                    {
                        intersect.Add(result.GroupedItems[j]);
                    }
                }
                // Merges only when item i touches at least one other and the units together reach
                // the minimum. Example: minimum 3, a group of 2 plus a single unit makes 3.
                if (intersect.Count != 0 && GetCountItems(intersect) + result.GroupedItems[i].Items.Length >= minUnitsInGroup)
                {
                    List<QuadItem> items = new List<QuadItem>();
                    // The new weight center starts from item i and folds in each touching item,
                    // weighted by its unit count.
                    WeightPoint weight = result.GroupedItems[i].WeightCenter;
                    foreach (IGroupedItem groupingItem in intersect)
                    {
                        items.AddRange(groupingItem.Items);
                        weight = MergeWeightPoints(weight, groupingItem.WeightCenter);
                    }
                    items.AddRange(result.GroupedItems[i].Items);
                    Group group = new Group(items.ToArray()) { WeightCenter = weight };
                    result.GroupedItems.Remove(result.GroupedItems[i]);
                    foreach (IGroupedItem groupingItem in intersect)
                    {
                        result.GroupedItems.Remove(groupingItem);
                    }
                    result.GroupedItems.Add(group);

                    // Restarting at 0 lets earlier items be tested against the new, larger group.
                    i = 0;
                }
                else
                {
                    i++;
                }
            }

            // An item whose weight center is more than maxRadius inside all four edges cannot
            // touch anything outside this node. Example: Left 0, Right 100, maxRadius 10: X 50
            // qualifies, but X 95 stays for the parent.
            foreach (IGroupedItem groupedItem in result.GroupedItems)
            {
                if (tree.ScreenArea.Right - groupedItem.WeightCenter.Point.X > maxRadius &&
                    groupedItem.WeightCenter.Point.X - tree.ScreenArea.Left > maxRadius &&
                    groupedItem.WeightCenter.Point.Y - tree.ScreenArea.Top > maxRadius &&
                    tree.ScreenArea.Bottom - groupedItem.WeightCenter.Point.Y > maxRadius)
                {
                    result.AlreadyGroupedItems.Add(groupedItem);
                }
            }

            // Removal happens after the scan so the list is not changed while it is enumerated.
            foreach (IGroupedItem groupedItem in result.AlreadyGroupedItems)
            {
                result.GroupedItems.Remove(groupedItem);
            }

            return result;
        }

        /// <summary>
        /// A QuadItem's Items holds only itself, so each single unit counts as 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetCountItems(IEnumerable<IGroupedItem> groupedItems)
        {
            if (groupedItems == null) return 0;
            return groupedItems.Sum(groupedItem => groupedItem.Items.Length);
        }

        /// <summary>
        /// Count-weighted mean of two centers. Example: (0,0) with 1 item and (10,0) with 3 items
        /// gives x = 30/4 = 7.5 with count 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WeightPoint MergeWeightPoints(WeightPoint point1, WeightPoint point2)
        {
            WeightPoint result = new WeightPoint()
            {
                CountItems = point1.CountItems + point2.CountItems
            };

            double x1 = point1.Point.X;
            double y1 = point1.Point.Y;
            double x2 = point2.Point.X;
            double y2 = point2.Point.Y;

            double n1 = point1.CountItems;
            double n2 = point2.CountItems;

            double x = (n1 * x1 + n2 * x2) / (n1 + n2);
            double y = (n1 * y1 + n2 * y2) / (n1 + n2);
            result.Point = new Point(x, y);

            return result;
        }

        /// <summary>
        /// Orders by screen Y ascending, so smaller Y, which is higher on screen, comes first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ComparePointsByY(LocationPoint x, LocationPoint y)
        {
            return x.Point.Y.CompareTo(y.Point.Y);
        }

        /// <summary>
        /// The sign of the cross product of the two edges decides the turn. Example: (0,0), (1,0),
        /// (1,1) gives v = 1*(0-1) - 0 = -1, so the result is Right.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Position CheckPoint(LocationPoint p1, LocationPoint p2, LocationPoint p3)
        {
            double v = (p2.Point.X - p1.Point.X) * (p2.Point.Y - p3.Point.Y) - (p2.Point.Y - p1.Point.Y) * (p2.Point.X - p3.Point.X);
            if (v < 0)
            {
                return Position.Right;
            }
            if (v > 0)
            {
                return Position.Left;
            }
            return Position.Equal;
        }
    }

    /// <summary>
    /// A single unit with screen and geo areas; it also acts as a grouped item of one so it can
    /// merge with groups.
    /// </summary>
    public class QuadItem : IGroupedItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QuadItem(QuadScreenArea screenArea, QuadGeoArea geoArea, object item)
        {
            Item = item;
            // Listing itself as its only item lets group code count and copy units the same way
            // for QuadItems and Groups.
            Items = new[] { this };
            ScreenArea = screenArea;
            GeoArea = geoArea;
            WeightCenter = new WeightPoint()
            {
                CountItems = 1,
                Point = ScreenArea.Center
            };
        }

        public object Item { get; set; }

        public QuadScreenArea ScreenArea { get; private set; }

        public QuadGeoArea GeoArea { get; private set; }

        public WeightPoint WeightCenter { get; private set; }

        public QuadItem[] Items { get; private set; }

        public double Radius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ScreenArea.Radius; }
        }

        /// <summary>
        /// Screen Y grows downward, so a smaller Y is north. A center lying exactly on the area's
        /// center goes east or south.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Quarter GetQuarter(QuadScreenArea screenArea)
        {
            if (screenArea == null) throw new Exception("screenArea can not be null");

            if (ScreenArea.Center.X < screenArea.Center.X && ScreenArea.Center.Y < screenArea.Center.Y)
            {
                return Quarter.NorthWest;
            }
            if (ScreenArea.Center.X >= screenArea.Center.X && ScreenArea.Center.Y < screenArea.Center.Y)
            {
                return Quarter.NorthEast;
            }
            if (ScreenArea.Center.X < screenArea.Center.X && ScreenArea.Center.Y >= screenArea.Center.Y)
            {
                return Quarter.SouthWest;
            }
            return Quarter.SouthEast;
        }

        /// <summary>
        /// Manhattan distance from this item's screen center to the other item's weight center.
        /// Example: (0,0) to (3,4) is 7.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetDistance(IGroupedItem another)
        {
            return Math.Abs(another.WeightCenter.Point.X - ScreenArea.Center.X) +
                   Math.Abs(another.WeightCenter.Point.Y - ScreenArea.Center.Y);
        }

        /// <summary>
        /// Items touch when that distance is below the sum of their radii. Example: distance 7 with
        /// radii 4 and 4 gives 7 &lt; 8, so they touch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Intersect(IGroupedItem another)
        {
            return GetDistance(another) < (Radius + another.Radius);
        }
    }
}
