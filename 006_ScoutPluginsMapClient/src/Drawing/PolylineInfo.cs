using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Map.Client.Drawing
{
    /// <summary>
    /// Параметры полилинии.
    /// </summary>
    public struct PolylineInfo
    {
        /// <summary>
        /// Последовательность координат точек в геокоординатах.
        /// </summary>
        public Location[] Locations;

        /// <summary>
        /// Последовательность координат точек в экранных координатах.
        /// </summary>
        public Point[] Points;

        /// <summary>
        /// Цвет линии. Использует ARGB-формат, где старший байт отвечает за прозрачность. (1 - непрозрачность; 0 - прозрачность).
        /// </summary>
        public Color Color;

        /// <summary>
        /// Толщина контура.
        /// </summary>
        public double StrokeThickness;

        /// <summary>
        /// Пунктирная линия.
        /// </summary>
        public double[] DashArray;

        /// <summary>
        /// Параметры сглаживания.
        /// </summary>
        public CornerRadius CornerRadius;
    }
}
