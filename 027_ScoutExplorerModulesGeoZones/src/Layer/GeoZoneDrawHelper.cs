/*
 * Builds the outline polygon of a corridor of given thickness around a polyline. Each segment is
 * offset to both sides, IsRightTurn picks the inner side of each bend, GetIntersection trims the
 * overlap there, and the left side is joined with the reversed right side into one ring.
 */
using System.Collections.Generic;
using System.Windows;

namespace Scout.Explorer.Modules.GeoZones.Layer
{
  public class GeoZoneDrawHelper
  {
    public static Point[] CalcTunnelPolygonPoints(Point[] tunnelPoints, double tunnelThickness)
    {
      var left = new List<Point>();
      var right = new List<Point>();

      var distinctPoints = new List<Point>();
      foreach (var point in tunnelPoints)
      {
        if (distinctPoints.Count == 0 || distinctPoints[distinctPoints.Count - 1] != point)
          distinctPoints.Add(point);
      }
      tunnelPoints = distinctPoints.ToArray();

      var halfThickness = tunnelThickness/2;

      for (var i = 1; i < tunnelPoints.Length; i++)
      {
        var p = tunnelPoints[i - 1];
        var q = tunnelPoints[i];
        // Y is negated so the normal is found as if Y pointed up, then negated back when
        // offsetting; for (0,0)→(10,0) and thickness 4 this gives left (0,-2),(10,-2) and right
        // (0,2),(10,2).
        var route = new Vector(q.X - p.X, -(q.Y - p.Y));
        var normalLeft = new Vector(-route.Y, route.X);
        // Identical consecutive points were dropped above, so the route vector is never zero.
        normalLeft.Normalize();
        normalLeft *= halfThickness;

        var leftP = new Point(p.X + normalLeft.X, p.Y - normalLeft.Y);
        var leftQ = new Point(q.X + normalLeft.X, q.Y - normalLeft.Y);
        var rightP = new Point(p.X - normalLeft.X, p.Y + normalLeft.Y);
        var rightQ = new Point(q.X - normalLeft.X, q.Y + normalLeft.Y);

        // On the inner side the two offset segments overlap; if they cross, the previous end is
        // dropped and the new segment starts at the crossing. The outer side keeps both points as
        // a bevel.
        if (i > 1)
        {
          if (IsRightTurn(tunnelPoints[i - 2], p, q))
          {
            var duplicatedP = right[right.Count - 2];
            var duplicatedQ = right[right.Count - 1];
            var intersection = GetIntersection(duplicatedP, duplicatedQ, rightP, rightQ);
            if (intersection != null)
            {
              right.RemoveAt(right.Count - 1);
              rightP = intersection.Value;
            }
          }
          else
          {
            var duplicatedP = left[left.Count - 2];
            var duplicatedQ = left[left.Count - 1];
            var intersection = GetIntersection(duplicatedP, duplicatedQ, leftP, leftQ);
            if (intersection != null)
            {
              left.RemoveAt(left.Count - 1);
              leftP = intersection.Value;
            }
          }
        }

        left.Add(leftP);
        left.Add(leftQ);

        right.Add(rightP);
        right.Add(rightQ);
      }

      // The ring runs out along the left edge and back along the right; fewer than two distinct
      // points give an empty array.
      right.Reverse();

      var res = new List<Point>();
      res.AddRange(left);
      res.AddRange(right);

      return res.ToArray();
    }

    private static bool IsRightTurn(Point p1, Point p2, Point p3)
    {
      // Negated cross product; in Y-down coordinates (0,0),(10,0),(10,10) gives -100, a right
      // turn. Collinear points count as a left turn.
      return (p2.X - p1.X)*(p2.Y - p3.Y) - (p2.Y - p1.Y)*(p2.X - p3.X) < 0;
    }

    private static Point? GetIntersection(Point start1, Point end1, Point start2, Point end2)
    {
      var d = new Point(end1.X - start1.X, end1.Y - start1.Y);
      var e = new Point(end2.X - start2.X, end2.Y - start2.Y);

      var a1 = -d.Y;
      var b1 = d.X;
      var c1 = -(a1*start1.X + b1*start1.Y);
      var a2 = -e.Y;
      var b2 = e.X;
      var c2 = -(a2*start2.X + b2*start2.Y);

      var sign1 = a2*start1.X + b2*start1.Y + c2;
      var sign2 = a2*end1.X + b2*end1.Y + c2;
      var sign3 = a1*start2.X + b1*start2.Y + c1;
      var sign4 = a1*end2.X + b1*end2.Y + c1;

      // Each segment's ends must lie strictly on opposite sides of the other's line. For
      // (0,0)-(10,0) and (5,-5)-(5,5): sign1=50, sign2=-50, t=0.5, giving (5,0).
      if (sign1*sign2 >= 0 || sign3*sign4 >= 0)
        return null;

      var t = sign1/(sign1 - sign2);

      return new Point(start1.X + t*d.X, start1.Y + t*d.Y);
    }
  }
}
