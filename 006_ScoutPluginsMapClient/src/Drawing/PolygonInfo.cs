using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Map.Client.Drawing
{
    /// <summary>
    /// Параметры полигона.
    /// </summary>
    public struct PolygonInfo
    {
        /// <summary>
        /// Последовательность координат точек в экранных координатах.
        /// </summary>
        public Point[] Points;

        /// <summary>
        /// Последовательность координат точек в геокоординатах.
        /// </summary>
        public Location[] Locations;

        /// <summary>
        /// Параметры линии.
        /// </summary>
        public LineInfo? Border;

        /// <summary>
        /// Цвет заливки. Использует ARGB-формат, где старший байт отвечает за прозрачность. (1 - непрозрачность; 0 - прозрачность).
        /// </summary>
        public Color? BackgroundColor;

        /// <summary>
        /// Непрозрачность.
        /// </summary>
        public double? BackgroundOpacity;
    }
}
