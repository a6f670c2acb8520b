using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Settings;

namespace Scout.Plugins.Map.Client.Map
{
    /// <summary>
    /// Graphics-independent map contract used by layers and plugins, covering view area, coordinate
    /// conversion, mouse and zoom events, mouse and drawing capture, and map items.
    /// </summary>
    public interface IMap
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Название.
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Tells callers which derived interface, IWpfMap or IGdiMap, the map can be cast to for
        /// drawing.
        /// </summary>
        GraphicSystemType GraphicSystemType { get; }
        FrameworkElement MapControl { get; }
        /// <summary>
        /// needAdjustment lets the implementation fit the requested area to the control instead of
        /// applying it exactly.
        /// </summary>
        void SetViewArea(Area viewArea, bool needAdjustment = false);
        /// <summary>
        /// Null when the map cannot report a view area.
        /// </summary>
        Area? GetViewArea();

        /// <summary>
        /// Входит ли указанная точка в видимую область карты.
        /// </summary>
        /// <param name="location">Координаты точки в геокординатах.</param>
        /// <returns>Да, если точка входит в видимую область карты, иначе - нет.</returns>
        bool IsInVisibleArea(Location location);

        /// <summary>
        /// Входит ли указанная точка в видимую область карты.
        /// </summary>
        /// <param name="latitude">Широта в градусах.</param>
        /// <param name="longitude">Долгота в градусах.</param>
        /// <returns>Да, если точка входит в видимую область карты, иначе - нет.</returns>
        bool IsInVisibleArea(double latitude, double longitude);

        /// <summary>
        /// Преобразует геокоординаты в экранные.
        /// </summary>
        /// <param name="location">Координаты в геокоординатах.</param>
        /// <returns>Координаты в экранных координатах.</returns>
        Point? ToScreenCoordinates(Location location);

        /// <summary>
        /// Преобразует геокоординаты в экранные.
        /// </summary>
        /// <param name="latitude">Широта в градусах.</param>
        /// <param name="longitude">Долгота в градусах.</param>
        /// <returns>Координаты в экранных координатах.</returns>
        Point? ToScreenCoordinates(double latitude, double longitude);

        /// <summary>
        /// Преобразует экранные координаты в геокоординаты.
        /// </summary>
        /// <param name="screenPoint">Координаты в экранных координатах.</param>
        /// <returns>Координаты в геокоординатах.</returns>
        Location? ToGeoCoordinates(Point screenPoint);

        /// <summary>
        /// Преобразует экранные координаты в геокоординаты.
        /// </summary>
        /// <param name="x">Координата по оси x в экранных координатах.</param>
        /// <param name="y">Координата по оси y в экранных координатах.</param>
        /// <returns>Координаты в геокоординатах.</returns>
        Location? ToGeoCoordinates(double x, double y);
        /// <summary>
        /// Converts many locations in one call. useApproximationIfPossible allows a faster, less
        /// exact conversion when the implementation supports one.
        /// </summary>
        Point[] ToScreenCoordinatesBatch(IList<Location> locations, bool useApproximationIfPossible = false);

        /// <summary>
        /// Возвращает координаты точки пересечения контрола карты и корневого объекта.
        /// </summary>
        /// <returns>Координаты точки пересечения.</returns>
        Point GetOriginByRootElement();

        event EventHandler<LocationEventArgs> CursorLocationChanged;
        /// <summary>
        /// Each Add takes the subscriber alongside the handler, while Remove takes only the
        /// handler, so the same handler instance must be passed to remove it.
        /// </summary>
        void AddHandlerMouseLeftButtonUp(object subscriber, EventHandler<LocationEventArgs> handler);
        void RemoveHandlerMouseLeftButtonUp(EventHandler<LocationEventArgs> handler);
        void AddHandlerMouseLeftButtonDown(object subscriber, EventHandler<LocationEventArgs> handler);
        void RemoveHandlerMouseLeftButtonDown(EventHandler<LocationEventArgs> handler);
        void AddHandlerMouseRightButtonUp(object subscriber, EventHandler<LocationEventArgs> handler);
        void RemoveHandlerMouseRightButtonUp(EventHandler<LocationEventArgs> handler);
        void AddHandlerMouseRightButtonDown(object subscriber, EventHandler<LocationEventArgs> handler);
        void RemoveHandlerMouseRightButtonDown(EventHandler<LocationEventArgs> handler);
        void AddHandlerMouseClick(object subscriber, EventHandler<LocationEventArgs> handler);
        void RemoveHandlerMouseClick(EventHandler<LocationEventArgs> handler);
        void AddHandlerMouseDoubleClick(object subscriber, EventHandler<LocationEventArgs> handler);
        void RemoveHandlerMouseDoubleClick(EventHandler<LocationEventArgs> handler);
        void AddHandlerMouseMove(object subscriber, EventHandler<LocationEventArgs> handler);
        void RemoveHandlerMouseMove(EventHandler<LocationEventArgs> handler);
        void AddHandlerMouseEnter(object subscriber, EventHandler handler);
        void RemoveHandlerMouseEnter(EventHandler handler);
        void AddHandlerMouseLeave(object subscriber, EventHandler handler);
        void RemoveHandlerMouseLeave(EventHandler handler);
        void AddHandlerZoomChanging(object subscriber, EventHandler handler);
        void RemoveHandlerZoomChanging(EventHandler handler);
        void AddHandlerZoomChanged(object subscriber, EventHandler handler);
        void RemoveHandlerZoomChanged(EventHandler handler);
        void AddHandlerViewAreaChanged(object subscriber, EventHandler handler);
        void RemoveHandlerViewAreaChanged(EventHandler handler);
        void ZoomIn();
        void ZoomOut();
        void ShowAllMap();
        void SetMapCenter(Location location);
        void SetMapCenter(double latitude, double longitude);

        /// <summary>
        /// Перерисовка карты.
        /// </summary>
        void Draw();
        void SetRotation(double degrees);
        /// <summary>
        /// filterIndex chooses the image format of the saved file.
        /// </summary>
        void SavePicture(string filename, PictureFormats filterIndex);
        void Plug();
        void UnPlug();
        event EventHandler Loaded;
        event EventHandler Unloaded;
        /// <summary>
        /// Capture is keyed by an owner object. Release takes the same owner, and the bool reports
        /// whether the call succeeded.
        /// </summary>
        bool CaptureMouse(object mouseCaptureOwner, ScoutCursor cursor);
        bool ReleaseMouseCapture(object mouseCaptureOwner);
        /// <summary>
        /// Drawing capture works like mouse capture: an owner object is passed in and must be
        /// passed again to release it.
        /// </summary>
        bool CaptureDrawing(object drawingCaptureOwner);
        bool ReleaseDrawingCapture(object drawingCaptureOwner);

        /// <summary>
        /// Выбранный элемент карты.
        /// </summary>
        IMapItem SelectedMapItem { get; set; }

        /// <summary>
        /// Доступные элементы карты.
        /// </summary>
        ObservableCollection<IMapItem> AvailableMapItems { get; }

        /// <summary>
        /// Settings are exchanged as a whole IMapSetting object.
        /// </summary>
        void SetSetting(IMapSetting setting);
        IMapSetting GetSetting();
        bool IsAvailable();
    }
}
