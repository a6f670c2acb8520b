/*
 * Adds a Write overload for WPF colours that emits four bytes in the order A, R, G, B, the order
 * in which ReadColor reads them back.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Tracks.TrackDrawSettings
{
    /// <summary>
    /// Extension methods for the <see cref="SerializationStream"/>
    /// </summary>
    public static class SerializationStreamExtentions
    {
        #region Color
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Write(this SerializationStream stream, System.Windows.Media.Color color)
        {
            stream.Write(color.A);
            stream.Write(color.R);
            stream.Write(color.G);
            stream.Write(color.B);
        }
        #endregion
    }
}
