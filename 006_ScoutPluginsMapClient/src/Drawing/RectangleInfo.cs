using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Map.Client.Drawing
{
    /// <summary>
    /// Параметры прямоугольника.
    /// </summary>
    public struct RectangleInfo
    {
        /// <summary>
        /// Координаты точки в геокоординатах.
        /// </summary>
        public Location RectangleLocation;

        /// <summary>
        /// Координаты точки в экранных координатах.
        /// </summary>
        public Point RectanglePoint;

        /// <summary>
        /// Высота прямоугольника в пикселях.
        /// </summary>
        public int Height;

        /// <summary>
        /// Ширина прямоугольника в пикселях.
        /// </summary>
        public int Width;

        /// <summary>
        /// Параметры линии.
        /// </summary>
        public LineInfo? Border;

        /// <summary>
        /// Цвет заливки прямоугольника.
        /// </summary>
        public Color? BackgroundColor;

        /// <summary>
        /// Отступы.
        /// </summary>
        public Thickness Margin;
    }
}
