using Scout.Infrastructure.Geo;
using System.Windows.Media;

namespace Scout.Explorer.Modules.Map.Layer.MapSelection
{
    /// <summary>
    /// Interface to the drawing of selections on the map.
    /// </summary>
    public interface IMapSelectionDrawer
    {
        /// <summary>
        /// Adds the selection.
        /// </summary>
        /// <param name="pointA">The point a.</param>
        /// <param name="pointB">The point b.</param>
        /// <param name="color">Selection color</param>
        /// <param name="opacity">Selection opacity</param>
        /// <returns>Newly drawn object</returns>
        object AddSelection(Location pointA, Location pointB, Color color, double opacity);

        /// <summary>
        /// Removes the selection.
        /// </summary>
        /// <param name="drawingObject">The drawing object.</param>
        void RemoveSelection(object drawingObject);
    }
}
