/*
 * Draws one picked location on the map through an IDistanceDrawer, using point and line styles
 * built once in the static constructor and shared by every call. DrawPoint returns the objects it
 * creates so the caller can later hand them to RemoveObjects.
 */
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Scout.Explorer.Modules.DistanceMeasure.Layer
{
    internal static class DistanceDrawHelper
    {
        private static readonly EllipseInfo PointInfo;
        private static readonly LineInfo LineInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object[] DrawPoint(IDistanceDrawer drawer, Location? previousLocation, Location location)
        {
            var drawnObjects = new List<object>();
            // The first location has no predecessor, so only its point is drawn. Later ones get a
            // dashed line from the previous location first, and the array holds the line before
            // the point.
            if (previousLocation != null)
            {
                var lineObj = drawer.DrawDistanceLine(LineInfo, previousLocation.Value, location);
                drawnObjects.Add(lineObj);
            }
            var pointObj = drawer.DrawDistancePoint(PointInfo, location);
            drawnObjects.Add(pointObj);
            return drawnObjects.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveObjects(IDistanceDrawer drawer, object[] objects)
        {
            drawer.RemoveObjects(objects);
        }

        static DistanceDrawHelper()
        {
            // Red 11 by 11 marker with a one-unit white outline; the connecting line uses the same
            // red.
            PointInfo = new EllipseInfo
            {
                Size = new Size(11, 11),
                Fill = Color.FromArgb(0xFF, 0xDD, 0x00, 0x00),
                Stroke = new LineInfo
                {
                    Color = Colors.White,
                    StrokeThickness = 1
                }
            };
            LineInfo = new LineInfo
            {
                StrokeThickness = 2,
                Color = Color.FromArgb(0xFF, 0xDD, 0x00, 0x00),
                DashArray = new[] {16, 3.0}
            };
        }
    }
}
