using System.Windows;
using System.Windows.Media;

namespace Scout.Plugins.Map.Client.Drawing
{
    /// <summary>
    /// Параметры линии.
    /// </summary>
    public struct LineInfo
    {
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
