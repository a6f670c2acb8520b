using System.Drawing;
using Scout.Plugins.Map.Client.Layers;

namespace Scout.Plugins.Map.Client.Map.Gdi
{
    /// <summary>
    /// GDI-based map that draws through callbacks receiving a System.Drawing Graphics on a layer.
    /// </summary>
    public interface IGdiMap : IMap
    {
        /// <summary>
        /// Добавить на карту функцию рисования объектов.
        /// </summary>
        /// <param name="drawingMethod">Метод рисования.</param>
        /// <param name="layer">Слой карты, на котором будет производиться отрисовка.</param>
        /// <returns>Интерфейс объекта рисования.</returns>
        object AddDrawingObject(System.Action<Graphics> drawingMethod, ILayer layer);
        
        /// <summary>
        /// Добавить на карту анимированную функцию рисования объектов.
        /// </summary>
        /// <param name="drawingMethod">Метод рисования.</param>
        /// <param name="layer">Слой карты, на котором будет производиться отрисовка.</param>
        /// <returns>Интерфейс анимированного объекта рисования.</returns>
        object AddAnimatedDrawingObject(System.Action<Graphics> drawingMethod, ILayer layer);

        /// <summary>
        /// Удалить объект рисования с карты.
        /// </summary>
        /// <param name="drawingObject">Объект рисования.</param>
        void RemoveDrawingObject(object drawingObject);

        /// <summary>
        /// Ставит перерисовку карты в очередь.
        /// </summary>
        void EnqueueRefresh();
    }
}
