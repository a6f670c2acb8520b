using System.Windows.Media;

namespace Scout.Infrastructure.Client.Converters
{
    /// <summary>
    /// Colours stored in settings as one integer: blue in the highest byte, then green, red, and
    /// alpha in the lowest (0x50D092FF is an opaque green, 0x0000FFFF an opaque red).
    /// </summary>
    public static class ColorConverter
    {
        /// <summary>
        /// Takes the low 32 bits, so literals above int.MaxValue can be passed as they are.
        /// </summary>
        public static Color IntToColor(long value)
        {
            return Color.FromArgb(
                (byte)(value & 0xFF),
                (byte)((value >> 8) & 0xFF),
                (byte)((value >> 16) & 0xFF),
                (byte)((value >> 24) & 0xFF));
        }

        public static int ColorToInt(Color color)
        {
            return unchecked((color.B << 24) | (color.G << 16) | (color.R << 8) | color.A);
        }
    }
}
