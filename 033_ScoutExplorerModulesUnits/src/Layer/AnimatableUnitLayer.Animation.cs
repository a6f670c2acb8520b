/*
 * Shows one animated unit on the map as its own layer and keeps the map following it.
 * DrawAnimatedUnit clears the previous unit, subscribes to the static AnimatedMapObject
 * notifications, wraps the view model and animation in a UnitLayerItem and draws it through an
 * IUnitDrawer created in ChangeMap for the map's graphic system. Map zoom and view-area
 * notifications are passed to UnitDrawHelper so the drawn layer object is refreshed or resized.
 * Animation notifications are narrowed to the tracked unit's own element, and then they redraw it,
 * report the animation time through AnimationPositionChanged, or recentre the map when the unit
 * nears the edge. The drawer, the drawn layer and the single item are shared state, guarded by two
 * lock objects.
 */
using System;
using System.Windows;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client.Animation;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;
using Scout.Plugins.Map.Client.Map.Wpf;
using Scout.Explorer.Modules.Units.Layer.Data;

namespace Scout.Explorer.Modules.Units.Layer
{
    /// <summary>
    /// Holds at most one item at a time: each DrawAnimatedUnit call replaces _unit, and Clear sets
    /// it to null.
    /// </summary>
    public class AnimatedUnitLayer : ILayer
    {
        #region События и вспомогательные поля

        /// <summary>
        /// Событие, возникающее при изменении позиции анимированного объекта
        /// </summary>
        public event EventHandler<UnitAnimationEventArgs> AnimationPositionChanged;
        /// <summary>
        /// Set only by ChangeMap; while it is null the animation handlers return early.
        /// </summary>
        private IMap _map;
        /// <summary>
        /// Created from the map's graphic system; it stays null without a map or for systems other
        /// than Wpf and Gdi, and most drawing methods then return early.
        /// </summary>
        private IUnitDrawer _drawer;
        /// <summary>
        /// Taken only by ClearLayer; when Clear calls ClearLayer, this lock is taken while
        /// _updateLocker is already held.
        /// </summary>
        private readonly object _drawLocker;
        /// <summary>
        /// Result of the last UnitDrawHelper draw, prepare-resize or resize call; each of those
        /// replaces it, and removal and refresh pass it back to the helper.
        /// </summary>
        private LayerDrawObject _drawedLayer;
        /// <summary>
        /// Its IsDrawed flag decides whether DrawLayer draws this item or an empty set.
        /// </summary>
        private UnitLayerItem _unit;
        /// <summary>
        /// Serialises Clear, DrawAnimatedUnit and DrawLayer so that _unit and _drawedLayer change
        /// together.
        /// </summary>
        private readonly object _updateLocker;
        /// <summary>
        /// Margin in screen pixels checked around the animated unit before the map is recentred in
        /// OnAnimatedMapObjectLocationChanged.
        /// </summary>
        private static readonly Size ComfortZoneInPixels = new Size(50, 50);

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnimatedUnitLayer"/>
        /// </summary>
        public AnimatedUnitLayer()
        {
            _drawLocker = new object();
            _updateLocker = new object();
        }

        #endregion

        #region Методы реализации интерфейса ILayer

        /// <summary>
        /// Удаляет весь слой
        /// </summary>
        public void Clear()
        {
            // The AnimatedMapObject events are static, so handlers are removed first; removing a
            // handler that was never added has no effect, which lets DrawAnimatedUnit call Clear
            // unconditionally and then add each handler once.
            AnimatedMapObject.IsMovingChanged -= OnAnimatedMapObjectIsMovingChanged;
            AnimatedMapObject.LocationChanged -= OnAnimatedMapObjectLocationChanged;
            AnimatedMapObject.TimeChanged -= OnAnimatedMapObjectTimeChanged;

            // Очистка слоя
            lock (_updateLocker)
            {
                // ClearLayer resets IsDrawed and removes the drawing only when a drawer exists;
                // the reset below also covers the case with no drawer before the item is dropped.
                ClearLayer();
                var unit = _unit;
                if (unit == null)
                    return;

                // Объект не нужно перерисовывать
                unit.IsDrawed = false;
                _unit = null;
            }
        }

        /// <summary>
        /// Рисует анимируемый юнит
        /// </summary>
        /// <param name="unit">Юнит</param>
        /// <param name="animation">Анимация</param>
        public void DrawAnimatedUnit(UnitViewModel unit, MapObjectAnimation animation)
        {
            // A null unit leaves the current item, drawing and subscriptions untouched.
            if (unit == null)
                return;

            // Удаление
            Clear();

            // Added right after Clear removed them, so repeated calls never attach a handler
            // twice.
            AnimatedMapObject.LocationChanged += OnAnimatedMapObjectLocationChanged;
            AnimatedMapObject.IsMovingChanged += OnAnimatedMapObjectIsMovingChanged;
            AnimatedMapObject.TimeChanged += OnAnimatedMapObjectTimeChanged;

            // Рисование
            lock (_updateLocker)
            {
                // AddUnit marks the new item as drawn, so a later map change redraws it.
                var item = new UnitLayerItem(unit, animation) { IsSelected = false };
                AddUnit(item);

                // Отрисовка слоя
                _drawedLayer = UnitDrawHelper.DrawLayer(_drawer, new[] { item }, new GroupLayerItem[] { });
            }
        }

        /// <summary>
        /// Возвращает Z-индекс
        /// </summary>
        public int ZIndex
        {
            get
            {
                // Fixed value, the same for every instance.
                return 1000000;
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Создает отрисовщик
        /// </summary>
        /// <param name="map">Карта</param>
        private IUnitDrawer CreateDrawer(IMap map)
        {
            // The map is cast to the interface matching its declared graphic system; any other
            // system yields a null drawer.
            switch (map.GraphicSystemType)
            {
                case GraphicSystemType.Wpf:
                    return new WpfUnitDrawer((IWpfMap)map, this);
                case GraphicSystemType.Gdi:
                    return new GdiUnitDrawer((IGdiMap)map, this);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Обрабатывает событие при смене карты
        /// </summary>
        /// <param name="oldMap">Старая карта</param>
        /// <param name="newMap">Новая карта</param>
        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            // The flag is read before ClearLayer resets it to false and is written back below if
            // the same item is still current. Example: a drawn unit gives isDrawed true,
            // ClearLayer sets IsDrawed false, the restore sets it true, and DrawLayer draws one
            // item on the new map instead of an empty set.
            var unit = _unit;
            var isDrawed = unit != null && unit.IsDrawed;

            if (_map != null)
            {
                // Удаление обработчиков событий
                _map.RemoveHandlerZoomChanging(OnMapZoomChanging);
                _map.RemoveHandlerZoomChanged(OnMapZoomChanged);
                _map.RemoveHandlerViewAreaChanged(OnMapViewAreaChanged);

                // Удаление слоя
                ClearLayer();
            }

            _map = newMap;
            if (_map != null)
            {
                _drawer = CreateDrawer(_map);

                // Добавление обработчиков событий
                _map.AddHandlerZoomChanging(this, OnMapZoomChanging);
                _map.AddHandlerZoomChanged(this, OnMapZoomChanged);
                _map.AddHandlerViewAreaChanged(this, OnMapViewAreaChanged);

                // Отрисовка слоя
                if (unit != null && unit == _unit)
                    unit.IsDrawed = isDrawed;
                DrawLayer();
            }
            else
            {
                // With no map there is no drawer, so the drawing and zoom methods that check
                // _drawer do nothing.
                _drawer = null;
            }
        }

        /// <summary>
        /// Обрабатывает событие при изменении масштаба
        /// </summary>
        private void OnMapZoomChanged(object sender, EventArgs e)
        {
            ChangeZoom();
        }

        /// <summary>
        /// Обрабатывает событие перед изменением масштаба
        /// </summary>
        private void OnMapZoomChanging(object sender, EventArgs e)
        {
            PrepareChangeZoom();
        }

        /// <summary>
        /// Обрабатывает событие при изменении области просмотра
        /// </summary>
        private void OnMapViewAreaChanged(object sender, EventArgs e)
        {
            ChangeViewArea();
        }

        /// <summary>
        /// Меняет регион карты.
        /// </summary>
        private void ChangeViewArea()
        {
            // Копия
            var drawer = _drawer;
            var drawed = _drawedLayer;

            // The check and the refresh use the local copies, so both see the same values even if
            // the fields are replaced in between.
            if (drawer != null && drawed != null)
            {
                UnitDrawHelper.RefreshLayer(drawer, drawed);
            }
        }

        /// <summary>
        /// Меняет зум карты.
        /// </summary>
        private void ChangeZoom()
        {
            if (_drawer != null)
            {
                ResizeLayer();
            }
        }

        /// <summary>
        /// Подготавливает изменение зума карты.
        /// </summary>
        private void PrepareChangeZoom()
        {
            // Runs before the zoom changes; the returned object replaces _drawedLayer and is what
            // ResizeLayer receives once the zoom has changed.
            _drawedLayer = UnitDrawHelper.PrepareResizeLayer(_drawer, _drawedLayer);
        }

        /// <summary>
        /// Переконфигурирует отрисованный слой
        /// </summary>
        private void ResizeLayer()
        {
            // Groups are passed as an empty array because this layer keeps only its single unit
            // item.
            _drawedLayer = UnitDrawHelper.ResizeLayer(_drawer, _drawedLayer, new GroupLayerItem[] { });
        }

        /// <summary>
        /// Рисует юнит
        /// </summary>
        private void DrawLayer()
        {
            if (_drawer == null)
                return;
            lock (_updateLocker)
            {
                // Копия
                var drawer = _drawer;
                // Checked again inside the lock because ChangeMap sets _drawer without taking this
                // lock.
                if (drawer == null)
                    return;
                var unit = _unit;
                if (unit != null)
                {
                    // An item whose IsDrawed is false is drawn as an empty set, so the old drawing
                    // is removed and nothing replaces it.
                    var drawedUnits = unit.IsDrawed ? new[] {unit} : new UnitLayerItem[0];

                    // Удаление
                    UnitDrawHelper.RemoveLayer(drawer, _drawedLayer);

                    // Отрисовка слоя
                    _drawedLayer = UnitDrawHelper.DrawLayer(drawer, drawedUnits, new GroupLayerItem[] { });
                }
            }
        }

        /// <summary>
        /// Удаляет все объекты слоя
        /// </summary>
        private void ClearLayer()
        {
            if (_drawer == null)
                return;

            // The second null check covers a drawer cleared between the first check and entering
            // the lock.
            lock (_drawLocker)
            {
                // Проверка
                if (_drawer == null)
                    return;

                // Все юниты удаляются
                var unit = _unit;
                if (unit != null)
                    unit.IsDrawed = false;

                // Удаление слоя
                UnitDrawHelper.RemoveLayer(_drawer, _drawedLayer);
            }
        }

        /// <summary>
        /// Добавляет одиночный юнит
        /// </summary>
        /// <param name="unit">Одиночный юнит</param>
        private void AddUnit(UnitLayerItem unit)
        {
            // Объект обязательно нужно отрисовать
            unit.IsDrawed = true;
            // Replaces the previous item without removing its drawing; DrawAnimatedUnit runs Clear
            // before calling this.
            _unit = unit;
        }

        /// <summary>
        /// Обрабатывает событие изменения времени объекта анимации
        /// </summary>
        private void OnAnimatedMapObjectTimeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The events are shared by every animated map object, so each handler goes on only for
            // the element that is the Target of the tracked unit's started animation.
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
                return;

            // Проверка
            var map = _map;
            if (map == null)
                return;

            // Проверка
            var unit = _unit;
            if (unit == null || unit.Animation == null)
                return;
            var animation = unit.Animation.Target == frameworkElement ? unit.Animation : null;
            if (animation == null || !animation.IsStarted)
                return;

            // Получение времени анимации
            var animationTime = AnimatedMapObject.GetTime(frameworkElement);
            // A null time is ignored, so subscribers only receive a concrete DateTime.
            if (!animationTime.HasValue)
                return;

            // Уведомление об изменении позиции анимации
            var handler = AnimationPositionChanged;
            // The delegate was copied to a local, so a subscriber removed after the check cannot
            // make the call hit null.
            if (handler != null)
                handler.Invoke(this, new UnitAnimationEventArgs(unit.Unit, animationTime.Value));
        }

        /// <summary>
        /// Обрабатывает событие изменения состояния движения
        /// </summary>
        private void OnAnimatedMapObjectIsMovingChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
                return;

            // Проверка
            var map = _map;
            if (map == null)
                return;

            // Проверка
            var unit = _unit;
            if (unit == null || unit.Animation == null)
                return;
            var animation = unit.Animation.Target == frameworkElement ? unit.Animation : null;
            if (animation == null || !animation.IsStarted)
                return;

            // Обновление состояния
            var isMoving = AnimatedMapObject.GetIsMoving(frameworkElement);
            // An unknown moving state leaves the item and its drawing unchanged.
            if (!isMoving.HasValue)
                return;

            // Обновление состояния объекта
            unit.IsDrawed = true;
            // The item is forced visible and unselected before the redraw, so this also shows an
            // item that ClearLayer had hidden.
            unit.IsMoving = isMoving.Value;
            unit.IsSelected = false;

            // Рисование объекта
            UnitDrawHelper.RedrawUnit(_drawer, _drawedLayer, unit, isMoving);
        }

        /// <summary>
        /// Обрабатывает событие изменения координат
        /// </summary>
        private void OnAnimatedMapObjectLocationChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null)
                return;

            // Проверка
            var map = _map;
            if (map == null)
                return;

            // Проверка
            var unit = _unit;
            if (unit == null || unit.Animation == null)
                return;
            var animation = unit.Animation.Target == frameworkElement ? unit.Animation : null;
            if (animation == null || !animation.IsStarted)
                return;

            // Проверка, что объект анимируется
            var isAnimated = AnimatedMapObject.GetIsAnimated(frameworkElement);
            // The value is a nullable bool; both null and false stop processing.
            if (isAnimated != true)
                return;

            // Получение местоположения объекта
            var animationLocation = AnimatedMapObject.GetLocation(frameworkElement);
            if (!animationLocation.HasValue)
                return;

            // Проверка координат
            var center = map.ToScreenCoordinates(animationLocation.Value);
            if (!center.HasValue)
                return;
            // The unit's screen position is shifted 50 px both ways along the diagonal and each
            // point is converted back to geographic coordinates. Example: a unit drawn at (30,
            // 200) gives points (80, 250) and (-20, 150); if either is reported outside the
            // visible area, the map is recentred on the unit.
            var topLeft = map.ToGeoCoordinates(center.Value.X + ComfortZoneInPixels.Width, center.Value.Y + ComfortZoneInPixels.Height);
            var bottomRight = map.ToGeoCoordinates(center.Value.X - ComfortZoneInPixels.Width, center.Value.Y - ComfortZoneInPixels.Height);
            // If either point cannot be converted, the map is not moved.
            if (!topLeft.HasValue || !bottomRight.HasValue)
                return;
            if (map.IsInVisibleArea(topLeft.Value.Latitude, topLeft.Value.Longitude)
                && map.IsInVisibleArea(bottomRight.Value.Latitude, bottomRight.Value.Longitude))
            {
                // Both offset points are inside the visible area, so the map keeps its current
                // centre.
                return;
            }

            // Перемещение в анимированное местоположение объекта
            map.SetMapCenter(animationLocation.Value);
        }

        #endregion
    }
}
