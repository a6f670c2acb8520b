using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GMap.NET;
using GMap.NET.CacheProviders;
using GMap.NET.Internals;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using Scout.Explorer.Maps.GMap.Model;
using Scout.Explorer.Maps.GMap.Registration;
using Scout.Explorer.Maps.GMap.Settings;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Globalization;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;
using Scout.Plugins.Map.Client.Settings;

namespace Scout.Explorer.Maps.GMap
{
    /// <summary>
    /// Реалзиует основную логику OpenStreetMap
    /// </summary>
    public class Map : MapBase, IWpfMap
    {
        #region Поля

        /// <summary>
        /// Элемент управления OpenStreetMap
        /// </summary>
        private GMapControl _control;

        /// <summary>
        /// Была ли загружена карта
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Область видимости карты
        /// </summary>
        private Area _viewArea;

        /// <summary>
        /// Была ли нажата правая кнопка мыши
        /// </summary>
        private bool _rightButtonPressed;

        /// <summary>
        /// Была ли нажата левая кнопка мыши
        /// </summary>
        private bool _leftButtonPressed;

        /// <summary>
        /// Слои рисования объектов
        /// </summary>
        private readonly Dictionary<FrameworkElement, ILayer> _layers;

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        public Map()
        {
            _layers = new Dictionary<FrameworkElement, ILayer>();

            AvailableMapItems = new ObservableCollection<IMapItem>();
        }

        #region Реализация абстрактных свойств и методов MapBase

        /// <summary>
        /// Идентификатор плагина
        /// </summary>
        public override Guid Id
        {
            get { return new Guid(Constants.PluginId); }
        }

        /// <summary>
        /// Название плагина
        /// </summary>
        public override string Title
        {
            get { return Properties.Resources.MapName; }
        }

        /// <summary>
        /// Тип графической системы инициализируемый плагином
        /// </summary>
        public override GraphicSystemType GraphicSystemType
        {
            get { return GraphicSystemType.Wpf; }
        }

        /// <summary>
        /// Подключает карту
        /// </summary>
        public override void Plug()
        {
            _control = new GMapControl
            {
                MapProvider = GMapProviders.OpenStreetMap,
                Zoom = 12,
                DragButton = MouseButton.Left,
                IgnoreMarkerOnMouseWheel = true,
                ShowCenter = false,
                MouseWheelZoomType = MouseWheelZoomType.MousePositionWithoutCenter
            };

            _control.OnMapZoomChanged += OnMapZoomChanged;
            _control.SizeChanged += OnMapSizeChanged;
            _control.Loaded += OnMapLoaded;
            _control.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            _control.MouseLeftButtonUp += OnMouseLeftButtonUp;
            _control.PreviewMouseRightButtonDown += OnMouseRightButtonDown;
            _control.PreviewMouseRightButtonUp += OnMouseRightButtonUp;
            _control.PreviewMouseMove += OnMouseMove;
            _control.MouseEnter += OnMouseEnter;
            _control.MouseLeave += OnMouseLeave;
            _control.OnPositionChanged += OnPositionChanged;
            _control.MouseDoubleClick += OnMapMouseDoubleClick;
            _control.OnMapTypeChanged += OnMapTypeChanged;

            SetMaxZoom(_control.MapProvider);

            // устанавливаем язык запросов
            GMapProvider.Language = GlobalizationController.Instance.CurrentCulture.Equals(new System.Globalization.CultureInfo("ru"))
                ? LanguageType.Russian
                : LanguageType.English;

            ((SQLitePureImageCache)GMaps.Instance.PrimaryCache).CacheLocation = CacheLocator.Location;

            // по умолчанию у контрола включено кеширование в памяти, 
            // если не очищать кеш, то приложение потребляет много памяти даже не открывая новых фрагментов карты
            GMaps.Instance.MemoryCache.Clear();
        }

        /// <summary>
        /// Выставить максимальный зум
        /// </summary>
        /// <param name="type">Провайдер</param>
        private void SetMaxZoom(GMapProvider type)
        {
            int maxZoom = 22;
            if (type.MaxZoom.HasValue)
            {
                maxZoom = type.MaxZoom.Value;
            }

            // Only a zoom above 18 is pulled back, and only down to 18 or to the provider's
            // maximum if that is lower. A provider that reports no maximum is treated as allowing
            // 22. For example, a zoom of 20 with a provider maximum of 17 becomes 17, and a zoom
            // of 20 with no maximum becomes 18.
            if (_control.Zoom > 18)
            {
                _control.Zoom = Math.Min(18, maxZoom); //на 19 часто перестает подгружать
            }
            // The control's maximum is set after the current zoom has been clamped. When the
            // provider changes, the new limit comes from the new provider and not from the
            // previous one.
            _control.MaxZoom = maxZoom;
        }

        /// <summary>
        /// Тип карты изменен
        /// </summary>
        private void OnMapTypeChanged(GMapProvider type)
        {
            SetMaxZoom(type);
        }

        /// <summary>
        /// Размер карты изменен
        /// </summary>
        private void OnMapSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var control = _control;
            if (control == null || !(control.ActualHeight > 0) || !(control.ActualWidth > 0)) return;

            // The first size change that has a non-zero width and height completes loading. Later
            // size changes only report a new view area. This covers a control whose Loaded event
            // fires while it still has zero size.
            if (!_isLoaded)
            {
                RaiseLoaded();
            }
            else
            {
                RaiseViewAreaChanged(sender, e);
            }
        }

        /// <summary>
        /// Карта загружена
        /// </summary>
        private void OnMapLoaded(object sender, RoutedEventArgs e)
        {
            var control = _control;
            if (control == null) return;

            // The handler unsubscribes itself, so Loaded is handled at most once per Plug. If the
            // size is still zero at that point, loading is finished later by OnMapSizeChanged.
            _control.Loaded -= OnMapLoaded;

            if (_control.ActualHeight > 0 && _control.ActualWidth > 0)
            {
                RaiseLoaded();
            }
        }

        /// <summary>
        /// Сигнализировать о загрузке плагина
        /// </summary>
        private void RaiseLoaded()
        {
            // This guard makes loading happen once, whether Loaded or SizeChanged gets here first.
            // The flag is cleared only by UnPlug.
            if (_isLoaded) return;

            _isLoaded = true;

            // The map source and view area requested before loading were only stored. They are
            // applied here, once the control has a real size, before the host is told the map has
            // loaded.
            ApplyMapItem(SelectedMapItem);
            ApplyViewArea(_viewArea);

            RaiseLoadedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Позиция изменена
        /// </summary>
        private void OnPositionChanged(PointLatLng point)
        {
            RaiseViewAreaChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Изменяет состояние захвата указателя мыши
        /// </summary>
        /// <param name="cursor">Тип указателя</param>
        protected override void OnMouseCapture(ScoutCursor cursor)
        {
            base.OnMouseCapture(cursor);

            if (_control != null)
            {
                // While the host holds capture, dragging the map is switched off so that drawing
                // or hit-testing with the left button does not pan. It is switched back on when
                // capture is released.
                _control.CanDragMap = false;
                if (cursor == ScoutCursor.Draw)
                {
                    _control.Cursor = Cursors.Cross;
                }
                if (cursor == ScoutCursor.HitTest)
                {
                    _control.Cursor = Cursors.Arrow;
                }
                if (cursor == ScoutCursor.Default)
                {
                    _control.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Освобождение указателя мыши
        /// </summary>
        protected override void OnMouseCaptureRelease()
        {
            base.OnMouseCaptureRelease();

            if (_control != null)
            {
                _control.CanDragMap = true;
                _control.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Мышь ушла с карты
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            RaiseMouseLeave();
        }

        /// <summary>
        /// Мышь вошла в зону карты
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            RaiseMouseEnter();
        }

        /// <summary>
        /// Отключает карту
        /// </summary>
        public override void UnPlug()
        {
            // The loaded flag is cleared before anything else, so a provider switch still queued
            // from ApplyMapItem does nothing once unplugged.
            _isLoaded = false;

            var map = _control;
            if (map != null)
            {
                map.OnMapZoomChanged -= OnMapZoomChanged;
                map.SizeChanged -= OnMapSizeChanged;
                map.Loaded -= OnMapLoaded;
                map.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
                map.MouseLeftButtonUp -= OnMouseLeftButtonUp;
                map.PreviewMouseRightButtonDown -= OnMouseRightButtonDown;
                map.PreviewMouseRightButtonUp -= OnMouseRightButtonUp;
                map.PreviewMouseMove -= OnMouseMove;
                map.MouseEnter -= OnMouseEnter;
                map.MouseLeave -= OnMouseLeave;
                map.OnPositionChanged -= OnPositionChanged;
                map.MouseDoubleClick -= OnMapMouseDoubleClick;
                map.OnMapTypeChanged -= OnMapTypeChanged;

                // Markers and the layer map are cleared together, so nothing keeps a reference to
                // drawings from the previous session. A later Plug creates a new control and loads
                // again.
                _control.Markers.Clear();
                _control = null;
            }

            _layers.Clear();

            RaiseUnloadedEvent();
        }

        /// <summary>
        /// Элемент управления плагина
        /// </summary>
        public override FrameworkElement MapControl
        {
            get { return _control; }
        }

        /// <summary>
        /// Зум изменен (от внешнего воздействия)
        /// </summary>
        private void OnMapZoomChanged()
        {
            RaiseZoomChanged();
        }

        /// <summary>
        /// Задает в качестве карты карту заданную в координатах левого, нижнего и правого верхнего углов.
        /// </summary>
        /// <param name="viewArea">Область видимости в географических координатах</param>
        /// <param name="needAdjustment">Является ли приямоугольник удовлетворительным для плагина или нужно его корректировать 
        /// по максимальному и минимальному зуму поддерживаемому картой</param>
        public override void SetViewArea(Area viewArea, bool needAdjustment = false)
        {
            Area reactangleArea = GetReactangleArea(viewArea);
            ApplyViewArea(reactangleArea);
        }

        /// <summary>
        /// Применить видимую область карты
        /// </summary>
        /// <param name="viewArea">Область видимости в географических координатах</param>
        private void ApplyViewArea(Area viewArea)
        {
            var map = _control;
            if (map == null) return;

            // The area is remembered even before loading, so RaiseLoaded can apply it later. No
            // fitting is done until then, because fitting to a zero-sized control is meaningless.
            _viewArea = viewArea;

            if (!_isLoaded) return;

            var top = viewArea.NorthLatitude;
            var bottom = viewArea.SouthLatitude;
            var left = viewArea.WestLongitude;
            var right = viewArea.EastLongitude;

            // The zoom is read before fitting, so the host hears of a zoom change only when
            // SetZoomToFitRect actually changed it. The small tolerance keeps floating-point noise
            // from counting as a change.
            var zoom = _control.Zoom;

            var rect = RectLatLng.FromLTRB(left, top, right, bottom);
            map.SetZoomToFitRect(rect);

            if (Math.Abs(zoom - map.Zoom) > 0.00001)
            {
                RaiseZoomChanged();
            }
        }

        /// <summary>
        /// Получить видимую область карты
        /// </summary>
        /// <returns>Видимая область</returns>
        public override Area? GetViewArea()
        {
            var map = _control;
            if (map == null) return null;

            var rect = map.ViewArea;
            // The GMap rectangle is converted to this project's Area. The argument order is top,
            // left, bottom, right, which is north, west, south, east.
            return new Area(rect.Top, rect.Left, rect.Bottom, rect.Right);
        }

        /// <summary>
        /// Проверяет, попала ли указанная координата в область видимости карты
        /// </summary>
        /// <param name="latitude">Широта (широта левого верхнего угла
        /// топографически ориентированной карты)</param>
        /// <param name="longitude">Долгота (долгота левого верхнего угла
        /// топографически ориентированной карты)</param>
        /// <returns>true, если попала; false, если не попала</returns>
        public override bool IsInVisibleArea(double latitude, double longitude)
        {
            return _control.ViewArea.Contains(latitude, longitude);
        }

        /// <summary>
        /// Преобразует географические координаты в координаты плагина
        /// </summary>
        /// <param name="latitude">Широта (широта левого верхнего угла
        /// топографически ориентированной карты)</param>
        /// <param name="longitude">Долгота (долгота левого верхнего угла
        /// топографически ориентированной карты)</param>
        /// <returns>Экранные координаты</returns>
        public override Point? ToScreenCoordinates(double latitude, double longitude)
        {
            var map = _control;
            if (map == null) return null;

            var point = map.FromLatLngToLocal(new PointLatLng(latitude, longitude));
            var viewRect = map.ViewArea;
            // Local coordinates are shifted so that the top-left corner of the view area becomes
            // (0, 0). A point at the top-left of the visible area therefore maps to (0, 0)
            // regardless of the control's internal offset.
            var basePoint = map.FromLatLngToLocal(new PointLatLng(viewRect.Lat, viewRect.Lng));

            return new Point(point.X - basePoint.X, point.Y - basePoint.Y);
        }

        /// <summary>
        /// Преобразует координаты плагина в географические координаты
        /// </summary>
        /// <param name="x">Координата x</param>
        /// <param name="y">Координата y</param>
        /// <returns>Географические координаты</returns>
        public override Location? ToGeoCoordinates(double x, double y)
        {
            var map = _control;
            if (map == null) return null;

            // Fractional screen coordinates are truncated to whole pixels before conversion, so
            // 10.9 and 10.1 give the same location.
            var point = map.FromLocalToLatLng((int)x, (int)y);
            return new Location(point.Lat, point.Lng);
        }

        /// <summary>
        /// Приблизить карту
        /// </summary>
        public override void ZoomIn()
        {
            // Zoom changes in whole steps within the control's limits. A fractional zoom such as
            // 17.5 at a maximum of 18 becomes 18.5.
            if (_control.Zoom < _control.MaxZoom)
            {
                _control.Zoom++;
            }
        }

        /// <summary>
        /// Отдалить карту
        /// </summary>
        public override void ZoomOut()
        {
            if (_control.Zoom > _control.MinZoom)
            {
                _control.Zoom--;
            }
        }

        /// <summary>
        /// Показать всю карту
        /// </summary>
        public override void ShowAllMap()
        {
            // Showing the whole map only sets the minimum zoom. The center stays where it was.
            _control.Zoom = _control.MinZoom;
        }

        /// <summary>
        /// Установка координат центра экрана
        /// </summary>
        /// <param name="latitude">Широта</param>
        /// <param name="longitude">Долгота</param>
        public override void SetMapCenter(double latitude, double longitude)
        {
            _control.Position = new PointLatLng(latitude, longitude);
        }

        /// <summary>
        /// Перерисовать карту
        /// </summary>
        public override void Draw()
        {
            // Markers are cleared both before and after reloading the tiles, so the map is left
            // with no drawing markers.
            _control.Markers.Clear();
            _control.ReloadMap();
            _control.Markers.Clear();
        }

        /// <summary>
        /// Установить поворот
        /// </summary>
        /// <param name="degrees">Угол</param>
        public override void SetRotation(double degrees)
        {
            // The bearing is stored as float, so the precision of the angle is reduced.
            _control.Bearing = (float) degrees;
        }

        /// <summary>
        /// Получить координаты начала отсчета плагина, в родительском контейнере
        /// </summary>
        /// <returns>Координаты начала отсчета</returns>
        public override Point GetOriginByRootElement()
        {
            var window = Window.GetWindow(_control);
            // When the control is not inside a window, the origin falls back to (0, 0).
            return window != null ? _control.TransformToVisual(window).Transform(new Point(0, 0)) : new Point(0, 0);
        }

        /// <summary>
        /// Обработка события изменения координат мыши
        /// </summary>
        /// <param name="e">Мышь</param>
        private LocationEventArgs ProcessEventAndGetLocation(MouseEventArgs e)
        {
            // While the host holds mouse capture, the event is marked handled so that GMap does
            // not pan or zoom from the same mouse input.
            if (IsMouseCaptured)
            {
                e.Handled = true;
            }

            Point pos = e.GetPosition(_control);
            var args = new LocationEventArgs(ToGeoCoordinates(pos), pos.X, pos.Y);

            if (IsMouseCaptured)
            {
                e.Handled = true;
            }

            return args;
        }

        /// <summary>
        /// Перемещение мыши
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            LocationEventArgs args = ProcessEventAndGetLocation(e);

            // A button released outside the control produces no button-up event here. A move that
            // sees the button no longer pressed raises the missing button-up once and clears the
            // flag, so the host never keeps a button held down.
            if (_rightButtonPressed && (e.RightButton != MouseButtonState.Pressed))
            {
                _rightButtonPressed = false;
                RaiseMouseRightButtonUp(args);
            }

            if (_leftButtonPressed && (e.LeftButton != MouseButtonState.Pressed))
            {
                _leftButtonPressed = false;
                RaiseMouseLeftButtonUp(args);
            }

            RaiseMouseMove(args);
        }

        /// <summary>
        /// Правая кнопка мыши отпущена
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Мышь</param>
        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is cleared before the event is raised, so the next mouse move does not
            // report this release a second time.
            _rightButtonPressed = false;

            LocationEventArgs args = ProcessEventAndGetLocation(e);
            RaiseMouseRightButtonUp(args);
        }

        /// <summary>
        /// Правая кнопка мыши нажата
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Мышь</param>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            _rightButtonPressed = true;

            LocationEventArgs args = ProcessEventAndGetLocation(e);
            RaiseMouseRightButtonDown(args);
        }

        /// <summary>
        /// Обработка события отпускания левой кнопки мыши
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Мышь</param>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _leftButtonPressed = false;

            LocationEventArgs args = ProcessEventAndGetLocation(e);
            // A left release is always reported as a click as well, and the click is raised before
            // the button-up.
            RaiseMouseClick(args);
            RaiseMouseLeftButtonUp(args);
        }

        /// <summary>
        /// Обработка события нажатия на левую кнопку мыши
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Мышь</param>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _leftButtonPressed = true;

            LocationEventArgs args = ProcessEventAndGetLocation(e);
            RaiseMouseLeftButtonDown(args);
        }

        /// <summary>
        /// Двойной клик мышью
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Мышь</param>
        private void OnMapMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LocationEventArgs args = ProcessEventAndGetLocation(e);
            RaiseMouseDoubleClick(args);
        }

        /// <summary>
        /// Применить элемент карты
        /// </summary>
        /// <param name="mapItem">Элемент карты</param>
        private void ApplyMapItem(IMapItem mapItem)
        {
            // A null item maps to the empty provider's id. GetGmapProvider returns the first
            // registered provider whenever the id is not found.
            var id = mapItem != null ? mapItem.Id : GMapProviders.EmptyProvider.Id;

            var provider = GetGmapProvider(id);
            if (provider == null || _control == null) return;

            // The provider switch is posted to the UI thread and runs later. By then the map may
            // have been unplugged, so the loaded flag is checked inside the callback and not
            // before posting.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (!_isLoaded) return;
                // The center is saved and restored around the provider change, so switching map
                // sources keeps the same geographic point in the middle of the view.
                var position = _control.Position;
                _control.MapProvider = provider;
                _control.Position = position;
            });
        }

        /// <summary>
        /// Получить провайдера карты
        /// </summary>
        /// <param name="providerId">Уникальный идентификатор провайдера</param>
        /// <returns>Провайдер карт</returns>
        private GMapProvider GetGmapProvider(Guid providerId)
        {
            // The SVG source is built fresh from the current server connection, not taken from the
            // static list. When there is no connection, the lookup falls through to the list and
            // then to its first entry.
            if (providerId == GMapProviders.ScoutSvgMaps.Id)
            {
                var scoutSvgMapsProvider = CreateAndReplaceScoutSvgMapsProvider();
                if (scoutSvgMapsProvider != null)
                {
                    return scoutSvgMapsProvider;
                }
            }

            var provider = GMapProviders.List.FirstOrDefault(o => o.Id == providerId);
            return provider ?? GMapProviders.List.FirstOrDefault();
        }

        /// <summary>
        /// Создать провайдер карт SVG
        /// </summary>
        /// <returns>Провайдер карты в SVG</returns>
        private ScoutSvgMapsProvider CreateAndReplaceScoutSvgMapsProvider()
        {
            var scoutHttpConnection = ScoutServerConnection.Instance.GetCurrentConnection();
            return scoutHttpConnection != null
                ? new ScoutSvgMapsProvider(scoutHttpConnection.Uri)
                : null;
        }

        /// <summary>
        /// Сохранить карту
        /// </summary>
        /// <param name="filename">Имя файла</param>
        /// <param name="pictureFormat">Формат картинки</param>
        public override void SavePicture(string filename, PictureFormats pictureFormat)
        {
            try
            {
                // The image has the control's current pixel size at 96 DPI. A control with zero
                // size cannot be rendered.
                var bmpWithText = new RenderTargetBitmap(
                        (int)_control.ActualWidth,
                        (int)_control.ActualHeight,
                        96,
                        96,
                        PixelFormats.Pbgra32);

                bmpWithText.Render(_control);

                // FileMode.Create overwrites an existing file. Because the format is checked only
                // after the file is opened, an unsupported format still leaves an empty file
                // behind.
                using (var fstream = new System.IO.FileStream(filename, System.IO.FileMode.Create))
                {
                    BitmapEncoder encoder;

                    switch (pictureFormat)
                    {
                        case PictureFormats.Jpeg:
                            encoder = new JpegBitmapEncoder();
                            break;
                        case PictureFormats.Bmp:
                            encoder = new BmpBitmapEncoder();
                            break;
                        default:
                            // Only JPEG and BMP are written. Any other format throws here, and the
                            // exception is logged by the handler below like any other failure, so
                            // the caller never sees it.
                            throw new System.IO.FileFormatException("Указанный формат не поддерживается плагином");
                    }

                    encoder.Frames.Add(BitmapFrame.Create(bmpWithText));
                    encoder.Save(fstream);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers of SavePicture cannot tell
                // whether the file was written.
                LogManager.ExceptionLog.Exception(ErrorLevel.Critical, ex.Message, ex);
            }
        }

        /// <summary>
        /// Происходит когда захват рисования прошел успешно, а владельцы захвата указанны в свойстве 
        /// DrawingCaptureOwners. Этот метод должен переопределять плагин, если он поддерживает работу
        /// с объектами рисования представленными IMapCanvas. При захвате сюда могут прийти и другие владельцы 
        /// на которых событие реагировать не нужно.
        /// </summary>
        protected override void OnDrawingCapture()
        {
            base.OnDrawingCapture();

            if (_control == null) return;

            // Only markers whose Tag is a canvas registered in the layer map are touched. Markers
            // from other sources keep their visibility.
            foreach (GMapMarker marker in _control.Markers)
            {
                if (marker == null) continue;
                var element = marker.Tag as FrameworkElement;
                if (element != null && _layers.ContainsKey(element))
                {
                    var layer = _layers[element];
                    if (layer != null)
                    {
                        // When no drawing capture is active, every layer is shown. While capture
                        // is active, only the owning layers stay visible and all others are
                        // collapsed.
                        if (!IsDrawingCaptured || DrawingCaptureOwners.Contains(layer))
                        {
                            if ((marker.Shape != null) && (marker.Shape.Visibility != Visibility.Visible))
                            {
                                marker.Shape.Visibility = Visibility.Visible;
                            }
                        }
                        else if (marker.Shape != null)
                        {
                            marker.Shape.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Снять захват рисования окончательно. Свойство IsDrawingCaptured выставится в false. Этот метод
        /// должен переопределять плагин, если он поддерживает работу с объектами рисования представленными IMapCanvas.
        /// </summary>
        protected override void OnDrawingCaptureRelease()
        {
            base.OnDrawingCaptureRelease();

            if (_control == null) return;

            foreach (GMapMarker marker in _control.Markers)
            {
                if (marker == null) continue;
                var element = marker.Tag as FrameworkElement;
                if (element != null && _layers.ContainsKey(element))
                {
                    var layer = _layers[element];
                    if (layer != null)
                    {
                        if (!IsDrawingCaptured || DrawingCaptureOwners.Contains(layer))
                        {
                            if ((marker.Shape != null) && (marker.Shape.Visibility != Visibility.Visible))
                            {
                                marker.Shape.Visibility = Visibility.Visible;
                            }
                        }
                        else if (marker.Shape != null)
                        {
                            marker.Shape.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Добавить объекты рисования на карту
        /// </summary>
        /// <param name="canvas">Полотно, на котором располагается визуализация объекта рисования</param>
        /// <param name="layer">Слой объекта рисования</param>
        /// <param name="location">Географическая позиция карты, которую хочется сейчас показать</param>
        /// <returns>Объект физически удаляемый с карты</returns>
        public object AddDrawingObject(FrameworkElement canvas, ILayer layer, Location? location = null)
        {
            if (_control == null) return null;
            if (layer == null) return null;
            if (canvas == null) return null;

            if (location == null)
            {
                // With no location given, the marker is anchored at the view area's top-left
                // latitude and longitude. This matches the origin that ToScreenCoordinates uses.
                location = new Location(_control.ViewArea.Lat, _control.ViewArea.Lng);
            }

            var marker = new GMapMarker(new PointLatLng(location.Value.Latitude, location.Value.Longitude))
            {
                Shape = canvas,
                ZIndex = layer.ZIndex
            };

            // The canvas is the key linking a marker back to its layer. Adding the same canvas
            // again replaces its layer entry but still creates another marker.
            _layers[canvas] = layer;
            marker.Tag = canvas;

            // A drawing added during an active capture that it does not own starts collapsed,
            // matching what OnDrawingCapture would have done to it.
            if (IsDrawingCaptured && !DrawingCaptureOwners.Contains(layer) && (marker.Shape != null))
            {
                marker.Shape.Visibility = Visibility.Collapsed;
            }

            _control.Markers.Add(marker);
            return marker;
        }

        /// <summary>
        /// Добавить объекты рисования на карту
        /// </summary>
        /// <param name="visualItems">Набор полотен, на который располагается визуализация объекта рисования</param>
        /// <param name="layer">Слой объекта рисования</param>
        /// <param name="location">Географическая позиция карты, которую хочется сейчас показать</param>
        /// <returns>Объект физически удаляемый с карты</returns>
        public object AddDrawingObjects(IEnumerable<FrameworkElement> visualItems, ILayer layer, Location? location = null)
        {
            if (_control == null) return null;
            if (layer == null) return null;
            if (visualItems == null) return null;

            if (location == null)
            {
                location = new Location(_control.ViewArea.Lat, _control.ViewArea.Lng);
            }

            // The list is materialized immediately, so every marker is added now. The returned
            // list can be passed back to RemoveDrawingObject, which removes each element in turn.
            return visualItems.Select(item => AddDrawingObject(item, layer, location)).ToList();
        }

        /// <summary>
        /// Удалить объекты рисования с карты
        /// </summary>
        /// <param name="drawingObject">Объекты, добавленные на карту</param>
        public void RemoveDrawingObject(object drawingObject)
        {
            if (_control == null) return;
            if (drawingObject == null) return;

            // Collections are unwrapped recursively, so both a single marker and the list returned
            // by AddDrawingObjects can be removed. Items that are not markers are ignored.
            if (drawingObject is IEnumerable)
            {
                foreach (var item in drawingObject as IEnumerable)
                {
                    RemoveDrawingObject(item);
                }
                return;
            }

            var figure = drawingObject as GMapMarker;
            if (figure == null) return;

            var element = figure.Tag as FrameworkElement;
            // The layer entry is dropped together with the marker, so the capture-visibility
            // passes no longer consider this canvas.
            if (element != null && _layers.ContainsKey(element))
            {
                _layers.Remove(element);
            }

            if (_control.Markers.Contains(figure))
            {
                _control.Markers.Remove(figure);
            }
        }

        /// <summary>
        /// Установка конфигурации плагина
        /// </summary>
        /// <param name="setting">Конфигурация плагина</param>
        public override void SetSetting(IMapSetting setting)
        {
            var gmapSetting = setting as GMapSetting;
            if (gmapSetting == null)
            {
                gmapSetting = new GMapSetting();
            }

            // Считывать список карт который должен появиться из регистра
            AvailableMapItems.Clear();
            // Only providers listed in the setting as visible are offered, sorted by name. A
            // setting of another type is replaced by defaults.
            MapProviderController.Instance.GetAll()
                .Where(item => gmapSetting.VisibleItems.Contains(item.MapProviderId))
                .OrderBy(x => x.GetName())
                .ToList()
                .ForEach(item => AvailableMapItems.Add(new GMapItem(item)));

            //Установить последние отображаемую карту
            SelectedMapItem = AvailableMapItems.FirstOrDefault(item => item.Id == gmapSetting.SelectedMapItemId) ?? AvailableMapItems.FirstOrDefault();
        }

        /// <summary>
        /// Получить конфигурацию плагина
        /// </summary>
        /// <returns>Конфигурация плагина</returns>
        public override IMapSetting GetSetting()
        {
            var mapItem = SelectedMapItem ?? AvailableMapItems.FirstOrDefault();
            // An empty list is saved as Guid.Empty, which matches no item when the setting is read
            // back.
            var id = mapItem != null ? mapItem.Id : Guid.Empty;

            return new GMapSetting
            {
                SelectedMapItemId = id,
                VisibleItems = AvailableMapItems.Select(map => map.Id).ToArray()
            };
        }

        /// <summary>
        /// Выбранная карта для отображения на экране
        /// </summary>
        public override IMapItem SelectedMapItem
        {
            get
            {
                return _selectedMapItem;
            }
            set
            {
                _selectedMapItem = value;
                // Setting the selection switches the provider at once. Before loading, the switch
                // is skipped and is applied later by RaiseLoaded.
                ApplyMapItem(_selectedMapItem);
                RaisePropertyChanged("SelectedMapItem");
            }
        }
        private IMapItem _selectedMapItem;

        /// <summary>
        /// Возвращает доступные для выбора карты
        /// </summary>
        public override sealed ObservableCollection<IMapItem> AvailableMapItems
        {
            get
            {
                return _availableMapItems;
            }
            set
            {
                _availableMapItems = value;
                RaisePropertyChanged("AvailableMapItems");
            }
        }
        private ObservableCollection<IMapItem> _availableMapItems;

        /// <summary>
        /// Является ли плагин доступным для использования на данной станции
        /// </summary>
        /// <returns>Если доступен, то true, иначе - false</returns>
        public override bool IsAvailable()
        {
            return true;
        }

        #endregion
    }
}
