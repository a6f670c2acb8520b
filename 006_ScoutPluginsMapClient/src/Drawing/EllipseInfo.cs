using System.Windows;
using System.Windows.Media;

namespace Scout.Plugins.Map.Client.Drawing
{
    /// <summary>
    /// Параметры эллипса.
    /// </summary>
    public struct EllipseInfo
    {
        /// <summary>
        /// Размер.
        /// </summary>
        public Size Size;

        /// <summary>
        /// Контур.
        /// </summary>
        public LineInfo? Stroke;

        /// <summary>
        /// Цвет заливки.
        /// </summary>
        public Color? Fill;
    }
}
