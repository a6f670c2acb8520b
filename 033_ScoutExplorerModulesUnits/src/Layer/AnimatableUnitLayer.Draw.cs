using System.Collections.Generic;
using Scout.Explorer.Modules.Units.Layer.Data;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Explorer.Modules.Units.Layer
{
    /// <summary>
    /// Объект, отвечающий за отображение объектов на слое
    /// </summary>
    internal class LayerDrawObject
    {
        #region Вспомогательные поля

        /// <summary>
        /// Получает список объектов, находящихся на анимации
        /// </summary>
        public Dictionary<int, UnitDrawObject> AnimatedUnits;

        /// <summary>
        /// Получает список видимых юнитов
        /// </summary>
        public Dictionary<int, UnitDrawObject> VisibleUnits;

        /// <summary>
        /// Получает список скрытых юнитов
        /// </summary>
        public Dictionary<int, UnitDrawObject> HiddenUnits;

        /// <summary>
        /// Получает список видимых групп юнитов
        /// </summary>
        public Dictionary<int, GroupDrawObject> VisibleGroups;

        /// <summary>
        /// Получает список скрытых групп юнитов
        /// </summary>
        public Dictionary<int, GroupDrawObject> HiddenGroups;

        /// <summary>
        /// Возвращает видимое инфо-окно, если оно есть
        /// </summary>
        private UnitInfoBoxView _visibleInfobox;

        /// <summary>
        /// Возвращает или устанавливает место в котором был нарисован слой
        /// </summary>
        public Location? DrawedLocation;

        #endregion

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="LayerDrawObject"/>. 
        /// </summary>
        public LayerDrawObject()
        {
            // All collections are created empty here, so code that reads them never has to check
            // for null.
            AnimatedUnits = new Dictionary<int, UnitDrawObject>();
            VisibleUnits = new Dictionary<int, UnitDrawObject>();
            HiddenUnits = new Dictionary<int, UnitDrawObject>();
            VisibleGroups = new Dictionary<int, GroupDrawObject>();
            HiddenGroups = new Dictionary<int, GroupDrawObject>();
        }

        #region Свойства

        /// <summary>
        /// Возвращает или устанавливает видимое инфо окно.
        /// </summary>
        public UnitInfoBoxView VisibleInfobox
        {
            get { return _visibleInfobox; }
            set { _visibleInfobox = value; }
        }

        /// <summary>
        /// Возвращает или устанавливает объект, добавленный на карту.
        /// </summary>
        public object DrawedObject;

        /// <summary>
        /// Возвращает или устанавливает контейнер объектов, добавленных на карту.
        /// </summary>
        public object DrawingContainer;

        #endregion
    }
}
