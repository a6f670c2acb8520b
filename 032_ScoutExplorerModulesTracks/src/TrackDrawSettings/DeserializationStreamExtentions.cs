using System.Runtime.CompilerServices;
using System.Windows.Media;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings
{
    /// <summary>
    /// Extension methods for the <see cref="DeserializationStream"/>
    /// </summary>
    public static class DeserializationStreamExtentions
    {
        #region Color
        /// <summary>
        /// Reads a <see cref="System.Windows.Media.Color"/> from a <see cref="DeserializationStream"/>
        /// </summary>
        /// <param name="stream">The stream to read from</param>
        /// <returns>The read color</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.Media.Color ReadColor(this DeserializationStream stream)
        {
            // Bytes are read in the order alpha, red, green, blue, which must match the order the
            // Write extension emits them; changing either side alone corrupts every stored colour.
            var a = stream.ReadByte();
            var r = stream.ReadByte();
            var g = stream.ReadByte();
            var b = stream.ReadByte();
            return System.Windows.Media.Color.FromArgb(a, r, g, b);
        }
        #endregion
    }
}
