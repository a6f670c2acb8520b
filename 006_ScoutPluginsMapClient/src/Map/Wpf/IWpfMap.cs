using System.Collections.Generic;
using System.Windows;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Layers;

namespace Scout.Plugins.Map.Client.Map.Wpf
{
    /// <summary>
    /// WPF-based map where drawing is done by placing FrameworkElements on layers.
    /// </summary>
    public interface IWpfMap : IMap
    {
        /// <summary>
        /// Добавить на карту функцию рисования объектов.
        /// </summary>
        /// <param name="canvas">Визуальный элемент.</param>
        /// <param name="layer">Слой карты, на котором будет производиться отрисовка.</param>
        /// <param name="location">Координаты элемента.</param>
        /// <returns>Интерфейс добавленного элемента.</returns>
        object AddDrawingObject(
            FrameworkElement canvas,
            ILayer layer,
            Location? location = null);

        /// <summary>
        /// Добавить на карту функцию рисования объектов.
        /// </summary>
        /// <param name="visualItems">Коллекция элементов, последовательность обхода которых
        /// определяет порядок их отрисовки на экране.</param>
        /// <param name="layer">Слой карты, на котором будет производиться отрисовка.</param>
        /// <param name="location">Координаты элемента.</param>
        /// <returns>Интерфейс набора элементов.</returns>
        object AddDrawingObjects(
            IEnumerable<FrameworkElement> visualItems,
            ILayer layer,
            Location? location = null);

        /// <summary>
        /// Удалить объект рисования с карты.
        /// </summary>
        /// <param name="drawingObject">Объект рисования.</param>
        void RemoveDrawingObject(object drawingObject);
    }
}
