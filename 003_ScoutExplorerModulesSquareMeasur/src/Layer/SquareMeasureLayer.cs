/*
 * Lets the user draw and edit a polygon on the map, and the view model measures its area.
 * SquareMeasureLayer binds to a map through ChangeMap and picks a GDI or WPF drawer for it.
 * DoMeasure then creates one SquareMeasureEditor, which listens to the map's mouse and zoom
 * events, rewrites the view model's Locations and redraws through that drawer. On each Draw the
 * editor rebuilds its markers from Locations: a vertex for every point plus an edge marker at the
 * midpoint of each side. Dragging an edge marker turns it into a new vertex. DoMeasure does
 * nothing until a map has been set, and CloseDrawers drops the editor together with its event
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.SquareMeasure.Layer.Styles;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Drawing.Gdi;
using Scout.Plugins.Map.Client.Drawing.Wpf;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.SquareMeasure.Layer
{
    /// <summary>
    /// Слой измерения площадей.
    /// </summary>
    public class SquareMeasureLayer
        : ILayer
    {
        /// <summary>
        /// Отрисовщик измерения.
        /// </summary>
        private ISquareMeasureDrawer _measureDrawer;

        /// <summary>
        /// Карта.
        /// </summary>
        private IMap _map;

        /// <summary>
        /// Редактор измерения.
        /// </summary>
        private SquareMeasureEditor _currentEditor;

        /// <summary>
        /// Стиль интерактивного измерения (создание, изменение).
        /// </summary>
        private SquareMeasureStyle _squareMeasureStyle;
        
        /// <summary>
        /// Видимость.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Создает отрисовщик измерения.
        /// </summary>
        /// <param name="map">Карта.</param>
        /// <param name="layer">Слой.</param>
        /// <returns>Отрисовщик измерения.</returns>
        /// <exception cref="System.ArgumentNullException">Параметр map не может быть null.</exception>
        public static ISquareMeasureDrawer CreateDrawer(IMap map, ILayer layer)
        {
            if (map == null)
            {
                throw new ArgumentNullException("map");
            }

            // Chooses the drawer by the map's graphics system and casts the map to the matching
            // interface; any other system yields null, which CreateDrawers ignores.
            if (map.GraphicSystemType == GraphicSystemType.Gdi)
            {
                return new GdiSquareMeasureDrawer((IGdiMap)map, layer);
            }

            if (map.GraphicSystemType == GraphicSystemType.Wpf)
            {
                return new WpfSquareMeasureDrawer((IWpfMap)map, layer);
            }

            return null;
        }

        #region Реализация ILayer

        /// <summary>
        /// Возвращает Z-индекс слоя.
        /// </summary>
        public int ZIndex
        {
            get { return 8; }
        }

        /// <summary>
        /// Возвращает или задает видимость слоя.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                // Despite its name this flag is true when the value changes; setting the current
                // value again returns without drawing or clearing.
                var wasVisible = _isVisible != value;
                _isVisible = value;
                if (!wasVisible)
                {
                    return;
                }

                if (value)
                {
                    this.DrawLayer();
                }
                else
                {
                    this.ClearLayer();
                }
            }
        }

        /// <summary>
        /// Изменить карту.
        /// </summary>
        /// <param name="oldMap">Карта.</param>
        /// <param name="newMap">Новая карта.</param>
        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            // Detaches from the map held in _map: the zoom handler is removed, drawn objects are
            // cleared and the editor is closed, so a measurement in progress is dropped and needs
            // a new DoMeasure.
            if (_map != null)
            {
                _map.RemoveHandlerZoomChanged(OnMapZoomChanged);
                this.ClearLayer();
                this.CloseDrawers();
            }

            _map = newMap;
            if (_map != null)
            {
                _map.AddHandlerZoomChanged(this, OnMapZoomChanged);
                this.CreateDrawers();
                this.DrawLayer();
            }
        }

        #endregion

        #region Управление измерением

        /// <summary>
        /// Создает отрисовщики.
        /// </summary>
        private void CreateDrawers()
        {
            var map = _map;
            if (map == null)
            {
                return;
            }

            // When the map's graphics system has no drawer, the previously stored drawer is kept.
            var measureDrawer = CreateDrawer(map, this);
            if (measureDrawer == null)
            {
                return;
            }

            _measureDrawer = measureDrawer;
        }

        /// <summary>
        /// Закрывает отрисовщики.
        /// </summary>
        public void CloseDrawers()
        {
            // Closing only unsubscribes the editor from map events; its drawn objects go through
            // ClearLayer, which ChangeMap calls before this.
            _currentEditor?.Close();
            _currentEditor = null;
        }

        /// <summary>
        /// Отрисовывает слой.
        /// </summary>
        public void DrawLayer()
        {
            // The editor's previous polygon and markers are removed from the map before new ones
            // are added.
            var editor = _currentEditor;
            if (editor != null)
            {
                editor.Clear();
                editor.Draw();
            }
        }

        /// <summary>
        /// Очищает слой.
        /// </summary>
        public void ClearLayer()
        {
            _currentEditor?.Clear();
        }

        /// <summary>
        /// Выполняет отрисовку измерения.
        /// </summary>
        /// <param name="squareMeasure">Модель измерения площади.</param>
        public void DoMeasure(SquareMeasureViewModel squareMeasure)
        {
            var map = _map;
            var editor = _currentEditor;
            // A null view model, or one without a style, leaves _squareMeasureStyle null and no
            // editor is made.
            _squareMeasureStyle = squareMeasure?.SquareMeasureStyle;

            // Only one editor exists at a time: while one is open, further calls are ignored, so a
            // new measurement needs CloseDrawers or ChangeMap first. The editor is not drawn here;
            // it draws after its first click or on DrawLayer.
            if (map == null || editor != null || _squareMeasureStyle == null)
            {
                return;
            }

            // The editor gets whatever drawer CreateDrawers last stored for this map.
            editor = new SquareMeasureEditor(squareMeasure, map, _measureDrawer);
            _currentEditor = editor;
        }

        #endregion

        /// <summary>
        /// Обработчик события изменения зума карты (WPF).
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnMapZoomChanged(object sender, EventArgs e)
        {
            // Only WPF is redrawn here: its shapes hold pixel positions computed at draw time,
            // while the GDI polygon callback reprojects locations each time it runs.
            var map = _map;
            if (map != null && map.GraphicSystemType == GraphicSystemType.Wpf)
            {
                this.ClearLayer();
                this.DrawLayer();
            }
        }
    }

    /// <summary>
    /// Renders a measurement through GDI+ callbacks that the map runs as animated drawing objects
    /// on this layer; the objects returned by the Add methods are the handles Remove expects.
    /// </summary>
    public class GdiSquareMeasureDrawer : GdiDrawerBase, ISquareMeasureDrawer
    {
        private readonly ILayer _layer;

        public GdiSquareMeasureDrawer(IGdiMap map, ILayer layer) : base(map)
        {
            _layer = layer;
        }

        public object AddSquareMeasure(SquareMeasureViewModel geofence)
        {
            return Map.AddAnimatedDrawingObject(DrawSquareMeasure(geofence), _layer);
        }

        public object AddMarker(Marker marker)
        {
            return Map.AddAnimatedDrawingObject(DrawMarker(marker), _layer);
        }

        public void Remove(object drawingObject)
        {
            Map.RemoveDrawingObject(drawingObject);
        }

        /// <summary>
        /// A null view model gives a null callback. Brush and pen live in the closure and are
        /// disposed at the start of the next run, so each run replaces the GDI objects of the run
        /// before.
        /// </summary>
        private Action<System.Drawing.Graphics> DrawSquareMeasure(SquareMeasureViewModel geofence)
        {
            if (geofence == null) 
                return null;
            System.Drawing.Brush brush = null;
            System.Drawing.Pen strokePen = null;
            return (graphics) =>
                {
                    brush?.Dispose();
                    strokePen?.Dispose();

                    // Locations are reprojected on every run, so the polygon follows pans and
                    // zooms; coordinates are truncated to whole pixels.
                    var locations =
                        Map.ToScreenCoordinatesBatch(geofence.Locations, false)
                           .Select(point => new System.Drawing.Point((int)point.X, (int)point.Y)).ToArray();

                    // With fewer than two projected points nothing is filled or outlined.
                    if (locations.Length < 2)
                        return;
                    // Полигон
                    var squareMeasureStyle = geofence.SquareMeasureStyle;
                    var fillColor = squareMeasureStyle.FillColor;
                    // Alpha is floor(255 × FillOpacity), so 0.5 gives 127, while red, green and
                    // blue come from FillColor.
                    var color = System.Drawing.Color.FromArgb(
                        (int)Math.Floor(255*squareMeasureStyle.FillOpacity), 
                        fillColor.R, 
                        fillColor.G, 
                        fillColor.B);
                    brush = new System.Drawing.SolidBrush(color);
                    graphics.FillPolygon(brush, locations);

                    // Границы
                    var outerArea = geofence.OuterArea;
                    // The outline also needs the bounding area and both of its corners to project,
                    // though the corner points are not used for drawing.
                    if (!outerArea.HasValue)
                        return;
                    var leftUp = Map.ToScreenCoordinates(outerArea.Value.NorthLatitude, outerArea.Value.WestLongitude);
                    var rightDown = Map.ToScreenCoordinates(outerArea.Value.SouthLatitude, outerArea.Value.EastLongitude);
                    if (!leftUp.HasValue || !rightDown.HasValue)
                        return;
                    // A null BorderColor means no outline; otherwise the pen uses BorderOpacity,
                    // Thickness and, when set, the dash pattern.
                    if (squareMeasureStyle.BorderColor != null)
                    {
                        var strokeColor = System.Drawing.Color.FromArgb(
                            (int)Math.Floor(255*squareMeasureStyle.BorderOpacity),
                            squareMeasureStyle.BorderColor.Value.R,
                            squareMeasureStyle.BorderColor.Value.G,
                            squareMeasureStyle.BorderColor.Value.B);
                        strokePen = new System.Drawing.Pen(strokeColor, squareMeasureStyle.Thickness);
                        if (squareMeasureStyle.StrokeDashArray != null)
                            strokePen.DashPattern = squareMeasureStyle.StrokeDashArray;
                        graphics.DrawPolygon(strokePen, locations);
                    }

                };
        }

        /// <summary>
        /// Paints a marker as an opaque filled circle with an opaque outline. It uses the stored
        /// ScreenPoint without reprojecting, so its position depends on the editor keeping
        /// ScreenPoint current.
        /// </summary>
        private Action<System.Drawing.Graphics> DrawMarker(Marker marker)
        {
            if (marker == null)
                return null;
            System.Drawing.Brush brush = null;
            System.Drawing.Pen strokePen = null;
            return (graphics) =>
            {
                brush?.Dispose();
                strokePen?.Dispose();

                var color = System.Drawing.Color.FromArgb(255, marker.Color.R, marker.Color.G, marker.Color.B);
                brush = new System.Drawing.SolidBrush(color);
                // The bounding square is centred on ScreenPoint with side 2 × Radius; a marker at
                // (100, 50) with radius 5 is drawn in the square from (95, 45) with side 10.
                graphics.FillEllipse(brush, (float)marker.ScreenPoint.X - (float)marker.Radius,
                             (float)marker.ScreenPoint.Y - (float)marker.Radius, (float)marker.Radius * 2,
                             (float)marker.Radius * 2);

                var strokeColor = System.Drawing.Color.FromArgb(255, marker.BorderColor.R, marker.BorderColor.G, marker.BorderColor.B);
                strokePen = new System.Drawing.Pen(strokeColor, (float)marker.BorderThickness);
                graphics.DrawEllipse(strokePen, (float)marker.ScreenPoint.X - (float)marker.Radius,
                                 (float)marker.ScreenPoint.Y - (float)marker.Radius,
                                 (float)marker.Radius * 2, (float)marker.Radius * 2);


            };
        }

        public void Refresh()
        {
           // Asks the map to repaint, which runs the animated callbacks again.
           Map?.EnqueueRefresh();
        }
    }

    /// <summary>
    /// A draggable handle in the editor, either a vertex of the polygon or the midpoint of one
    /// side, carrying its geographic location and its last known screen point.
    /// </summary>
    public class Marker
    {
        private MarkerType _markerType;

        public Marker(MarkerType markerType, Infrastructure.Geo.Location location, System.Windows.Point screenPoint, Styles.MarkerStyle markerStyle)
        {
            if (markerStyle == null)
            {
                throw new ArgumentNullException(nameof(markerStyle));
            }

            // MarkerStyle must be set before MarkerType, because the MarkerType setter reads the
            // style to pick colours and radius.
            MarkerStyle = markerStyle;
            this.MarkerType = markerType;
            UpdatePosition(location, screenPoint);
        }

        public Infrastructure.Geo.Location Location { get; set; }

        public System.Windows.Point ScreenPoint { get; set; }

        /// <summary>
        /// Also the half-width of the square hit area the editor tests presses against.
        /// </summary>
        public double Radius { get; private set; }

        public MarkerType MarkerType
        {
            get { return _markerType; }
            set
            {
                _markerType = value;
                // Vertex sets only Color and Radius and leaves BorderColor and BorderThickness as
                // they were, so an edge marker turned into a vertex while dragged keeps its edge
                // border. Any other MarkerType value changes nothing but the stored type.
                switch (_markerType)
                {
                    case MarkerType.Vertex:
                        Color = MarkerStyle.VertexColor;
                        Radius = MarkerStyle.VertexRadius;
                        break;
                    case MarkerType.Edge:
                        Color = MarkerStyle.EdgeColor;
                        BorderColor = MarkerStyle.EdgeBorderColor;
                        BorderThickness = MarkerStyle.EdgeBorderThickness;
                        Radius = MarkerStyle.EdgeRadius;
                        break;
                }
            }
        }

        private MarkerStyle MarkerStyle { get; }

        public System.Windows.Media.Color Color { get; set; }

        public System.Windows.Media.Color BorderColor { get; set; }

        public double BorderThickness { get; set; }

        public void UpdatePosition(Infrastructure.Geo.Location location, System.Windows.Point screenPoint)
        {
            Location = location;
            ScreenPoint = screenPoint;
        }
    }

    /// <summary>
    /// Edits one measurement's polygon with the mouse. A left press on a marker drags it, a left
    /// press inside the polygon drags the whole polygon, a short left click elsewhere appends a
    /// vertex, and a right click on a vertex removes it; each edit first saves the current
    /// locations to the view model's history.
    /// </summary>
    public class SquareMeasureEditor
    {
        private readonly SquareMeasureViewModel _measure;
        private readonly ISquareMeasureDrawer _measureDrawer;
        private readonly IMap _map;
        /// <summary>
        /// Markers in the order CreateMarkers builds them: for locations A, B, C the list is
        /// edge(C,A), A, edge(A,B), B, edge(B,C), C, leaving out any point that fails to project.
        /// </summary>
        private readonly List<Marker> _markers;
        /// <summary>
        /// Maps every marker to the drawing object the drawer returned for it; the value is null
        /// until Draw adds the marker.
        /// </summary>
        private readonly Dictionary<Marker, object> _drawedMarkers;
        private bool _isMouseLeftButtonPressed;
        /// <summary>
        /// Geographic location of the press, moved on every step of a polygon drag so each move
        /// applies only the new offset.
        /// </summary>
        private Infrastructure.Geo.Location _mouseLeftButtonPressedLocation;
        private System.Windows.Point _mouseLeftButtonPressedScreenPoint;
        private object _drawedObject;
        /// <summary>
        /// Index into _markers of the marker being dragged, -1 when the press hit no marker.
        /// </summary>
        private int _draggedMarkerIndex;
        private bool _draggedZone;


        public SquareMeasureEditor(SquareMeasureViewModel measure, IMap map, ISquareMeasureDrawer measureDrawer)
        {
            _measure = measure;
            _measureDrawer = measureDrawer;
            _map = map;

            _markers = new List<Marker>();
            _drawedMarkers = new Dictionary<Marker, object>();
            // Markers are built and mouse handlers subscribed at once, but nothing is drawn until
            // Draw is called.
            CreateMarkers();
            SubscribeOnMapMouseEvents();
        }

        public void Close()
        {
            // Also releases any mouse capture taken by a press; drawn objects stay on the map
            // until Clear.
            this.UnsubscribeOnMapMouseEvents();
        }

        private void CreateMarkers()
        {
            _markers.Clear();
            _drawedMarkers.Clear();

            var locations = _measure?.Locations ?? new Location[0];
            // Starting prevLocation at the last location makes the first edge marker the closing
            // side, from the last point back to the first.
            Location? prevLocation = locations.Length > 0 ? locations[locations.Length - 1] : new Location?();
            var squareMeasureStyle = _measure.SquareMeasureStyle;

            foreach (var location in locations)
            {
                System.Windows.Point? screenPoint;
                if (prevLocation.HasValue)
                {
                    // The edge marker sits at the mean of the two latitudes and the two
                    // longitudes; between (10, 20) and (12, 24) it is at (11, 22).
                    var edgeLocation = new Location((prevLocation.Value.Latitude + location.Latitude) / 2,
                                                    (prevLocation.Value.Longitude + location.Longitude) / 2);
                    screenPoint = _map.ToScreenCoordinates(edgeLocation);
                    // A point that cannot be projected gets no marker, and the list positions then
                    // no longer follow the edge-vertex pattern.
                    if (screenPoint.HasValue)
                    {
                        var edgeMarker = new Marker(MarkerType.Edge, edgeLocation, screenPoint.Value,
                                                    squareMeasureStyle.MarkerStyle);
                        _markers.Add(edgeMarker);
                        _drawedMarkers.Add(edgeMarker, null);
                    }
                }

                prevLocation = location;
                screenPoint = _map.ToScreenCoordinates(location);
                if (!screenPoint.HasValue)
                    continue;

                var marker = new Marker(MarkerType.Vertex, location, screenPoint.Value, squareMeasureStyle.MarkerStyle);
                _markers.Add(marker);
                _drawedMarkers.Add(marker, null);
            }
        }

        private void RefreshMarkers()
        {
            foreach (var marker in _markers)
            {
                // Hit tests need current screen positions after pans or zooms; a marker that fails
                // to project keeps its old screen point.
                var screenPoint = _map.ToScreenCoordinates(marker.Location);
                if (screenPoint.HasValue)
                {
                    marker.ScreenPoint = screenPoint.Value;
                }
            }
        }

        private void SubscribeOnMapMouseEvents()
        {
            _map.AddHandlerMouseLeftButtonDown(this, OnMouseLeftButtonDown);
            _map.AddHandlerMouseLeftButtonUp(this, OnMouseLeftButtonUp);
            _map.AddHandlerMouseRightButtonDown(this, OnMouseRightButtonDown);
            _map.AddHandlerMouseMove(this, OnMouseMove);
            _map.AddHandlerZoomChanged(this, OnZoomChanged);
        }

        private void UnsubscribeOnMapMouseEvents()
        {
            _map.RemoveHandlerMouseLeftButtonDown(OnMouseLeftButtonDown);
            _map.RemoveHandlerMouseLeftButtonUp(OnMouseLeftButtonUp);
            _map.RemoveHandlerMouseRightButtonDown(OnMouseRightButtonDown);
            _map.RemoveHandlerMouseMove(OnMouseMove);
            _map.RemoveHandlerZoomChanged(OnZoomChanged);
            _map.ReleaseMouseCapture(this);
        }

        private void OnMouseLeftButtonDown(object sender, Infrastructure.Geo.LocationEventArgs e)
        {
            // A press without a geographic location is ignored entirely, so the matching release
            // does nothing either.
            if (e?.Location == null)
                return;

            _isMouseLeftButtonPressed = false;
            _draggedZone = false;
            _draggedMarkerIndex = -1;

            _isMouseLeftButtonPressed = true;
            _mouseLeftButtonPressedLocation = e.Location.Value;
            _mouseLeftButtonPressedScreenPoint = new System.Windows.Point(e.ScreenX, e.ScreenY);

            this.RefreshMarkers();
            foreach (var marker in _markers)
            {
                // The hit area is a square of half-width Radius, and the first hit in list order
                // wins; with radius 5 and a marker at (100, 100), a press at (104, 96) hits but
                // one at (105, 100) does not.
                if (Math.Abs(marker.ScreenPoint.X - e.ScreenX) < marker.Radius &&
                    Math.Abs(marker.ScreenPoint.Y - e.ScreenY) < marker.Radius)
                {
                    // Capturing the mouse keeps move and release events coming to this editor
                    // during the drag.
                    _map.CaptureMouse(this, ScoutCursor.Move);
                    _draggedMarkerIndex = _markers.IndexOf(marker);
                    _measure.SaveLocationsInHistory();
                    return;
                }
            }

            // A press inside the polygon but on no marker drags the whole polygon; a press outside
            // leaves both drag flags cleared, so the release may add a vertex.
            if (_measure.Contains(e.Location.Value))
            {
                _map.CaptureMouse(this, ScoutCursor.Move);
                _draggedZone = true;
                _measure.SaveLocationsInHistory();
            }
        }

        private void OnMouseLeftButtonUp(object sender, Infrastructure.Geo.LocationEventArgs e)
        {
            if (!_isMouseLeftButtonPressed)
                return;

            _map.ReleaseMouseCapture(this);
            _isMouseLeftButtonPressed = false;
            // A polygon drag has already moved Locations on each move, so the release only ends
            // it.
            if (_draggedZone)
                return;

            // A marker drag ends by rebuilding Locations from the vertex markers and recalculating
            // the area, which the moves skipped.
            if (_draggedMarkerIndex >= 0)
            {
                this.UpdateZoneLocationsByMarkers(true);
                return;
            }

            // Only a release within 10 pixels of the press on both axes counts as a click.
            // Pressing at (100, 100) and releasing at (105, 108) adds a vertex; releasing at (112,
            // 100) does not.
            if (Math.Abs(e.ScreenX - _mouseLeftButtonPressedScreenPoint.X) >= 10 ||
                Math.Abs(e.ScreenY - _mouseLeftButtonPressedScreenPoint.Y) >= 10)
                return;

            _measure.SaveLocationsInHistory();
            var location = e.Location;
            if (location != null)
            {
                var screenPoint = new System.Windows.Point(e.ScreenX, e.ScreenY);
                // The point is also appended to _markers as the last vertex.
                // UpdateZoneLocationsByMarkers then rebuilds Locations from the vertex markers in
                // list order, so the click becomes the last vertex and the closing side runs from
                // it to the first.
                _measure.Locations = _measure.Locations.Union(new[] {location.Value}).ToArray();

                var marker = new Marker(MarkerType.Vertex, location.Value, screenPoint,
                                        _measure.SquareMeasureStyle?.MarkerStyle);
                _markers.Add(marker);
            }

            this.UpdateZoneLocationsByMarkers(true);
            // Draw rebuilds every marker from Locations, which gives the new vertex its two edge
            // markers.
            this.Draw();
        }

        private void OnMouseRightButtonDown(object sender, Infrastructure.Geo.LocationEventArgs e)
        {
            // Uses the same hit test as a left press. An edge marker under the cursor is ignored,
            // and removing a vertex rebuilds Locations without it and recalculates the area.
            this.RefreshMarkers();
            var marker =
                _markers.FirstOrDefault(
                    mark =>
                    Math.Abs(mark.ScreenPoint.X - e.ScreenX) < mark.Radius &&
                    Math.Abs(mark.ScreenPoint.Y - e.ScreenY) < mark.Radius);

            if (marker == null)
                return;

            if (marker.MarkerType == MarkerType.Vertex)
            {
                this._measure.SaveLocationsInHistory();
                _markers.Remove(marker);
                this.UpdateZoneLocationsByMarkers(true);
                this.Draw();
            }
        }

        private void OnMouseMove(object sender, Infrastructure.Geo.LocationEventArgs e)
        {
            if (e?.Location == null)
                return;

            // Moves act only between a handled left press and its release.
            if (!_isMouseLeftButtonPressed)
                return;

            if (_draggedZone)
            {
                // For a polygon drag, the offset since the last handled move is added to every
                // location; moving from (55.0, 37.0) to (55.1, 37.2) shifts each vertex by 0.1
                // latitude and 0.2 longitude.
                if (e.Location.Equals(_mouseLeftButtonPressedLocation))
                    return;
                
                var latDelta = e.Location.Value.Latitude - _mouseLeftButtonPressedLocation.Latitude;
                var lonDelta = e.Location.Value.Longitude - _mouseLeftButtonPressedLocation.Longitude;
                _mouseLeftButtonPressedLocation = e.Location.Value;

                var locations =
                    _measure.Locations.
                             Select(
                                 point => new Location(point.Latitude + latDelta, point.Longitude + lonDelta))
                             .ToArray();

                _measure.Locations = locations;
                this.Draw();
                return;
            }

            if (_draggedMarkerIndex >= 0)
            {
                var marker = _markers[_draggedMarkerIndex];
                // Dragging an edge marker turns it into a vertex. Draw then rebuilds the list with
                // one more edge marker before the new vertex, so the index moves up by one to keep
                // pointing at it. When every point projects, dragging edge(A,B) at index 2 gives
                // locations A, N, B, C, whose list is edge(C,A), A, edge(A,N), N, …, with N at
                // index 3.
                if (marker.MarkerType == MarkerType.Edge)
                {
                    marker.MarkerType = MarkerType.Vertex;
                    _draggedMarkerIndex = _draggedMarkerIndex + 1;
                }

                marker.UpdatePosition(e.Location.Value, new System.Windows.Point(e.ScreenX, e.ScreenY));
                // The area is not recalculated during the drag; that happens on release.
                this.UpdateZoneLocationsByMarkers(false);
                this.Draw();
            }
        }

        private void OnZoomChanged(object sender, EventArgs e)
        {
            // Updates the screen points of drawn markers using the map that raised the event; a
            // sender that is not an IMap changes nothing.
            var activeMap = sender as IMap;
            if (activeMap == null)
            {
                return;
            }
            
            foreach (var marker in _drawedMarkers.Keys)
            {
                var screenPoint = activeMap.ToScreenCoordinates(marker.Location);
                if (screenPoint.HasValue)
                {
                    marker.UpdatePosition(marker.Location, screenPoint.Value);
                }
            }
        }

        public void Clear()
        {
            if (_drawedObject != null)
            {
                this._measureDrawer.Remove(_drawedObject);
            }

            // After the drawing objects are removed, both collections are emptied, so markers
            // exist again only after CreateMarkers runs.
            foreach (var marker in _drawedMarkers.Values)
            {
                this._measureDrawer.Remove(marker);
            }
            _drawedMarkers.Clear();
            _markers.Clear();
        }

        public void Draw()
        {
            // Each Draw starts from nothing: old objects are removed, the polygon is added, and
            // markers are rebuilt from Locations and drawn one by one, with each handle stored for
            // the next Clear.
            this.Clear();
            _drawedObject = _measureDrawer.AddSquareMeasure(_measure);
            this.CreateMarkers();
            // The keys are copied to a list so the dictionary is not being enumerated while its
            // values are assigned.
            _drawedMarkers.Keys.ToList().ForEach(marker => _drawedMarkers[marker] =_measureDrawer.AddMarker(marker));
        }

        private void UpdateZoneLocationsByMarkers(bool recalc)
        {
            // Only vertex markers become locations, in list order; edge markers are dropped here
            // and rebuilt on the next Draw.
            _measure.Locations = _markers.Where(m => m.MarkerType == MarkerType.Vertex).Select(m => m.Location).ToArray();
            if (recalc)
                _measure.UpdateSquare();
        }
    }

    /// <summary>
    /// Renders a measurement as WPF shapes that the map positions at geographic anchors; the
    /// returned objects are the handles Remove expects.
    /// </summary>
    public class WpfSquareMeasureDrawer : WpfDrawerBase, ISquareMeasureDrawer, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly ILayer _layer;

        public WpfSquareMeasureDrawer(IWpfMap map, ILayer layer) : base(map)
        {
            _layer = layer;
        }

        public object AddSquareMeasure(SquareMeasureViewModel geofence)
        {
            // With no outer area, or with no Map, nothing is added and null is returned.
            var area = geofence?.OuterArea;
            if (area == null)
                return null;
            var elements = DrawSquareMeasure(geofence);
            // The polygon group is anchored at the area's north-west corner, the same point its
            // local coordinates are measured from.
            var location = new Location(area.Value.NorthLatitude, area.Value.WestLongitude);
            return elements != null ? Map.AddDrawingObjects(elements, _layer, location) : null;
        }

        public object AddMarker(Marker marker)
        {
            var drawingObject = DrawMarker(marker);
            return drawingObject != null ? Map.AddDrawingObject(drawingObject, _layer, marker.Location) : null;
        }

        public void Remove(object drawingObject)
        {
            Map?.RemoveDrawingObject(drawingObject);
        }

        private IEnumerable<System.Windows.FrameworkElement> DrawSquareMeasure(SquareMeasureViewModel squareMeasure)
        {
            if (Map == null)
            {
                return null;
            }

            var outerArea = squareMeasure.OuterArea;
            if (!outerArea.HasValue)
            {
                return new System.Windows.FrameworkElement[] {};
            }

            var leftUp = Map.ToScreenCoordinates(outerArea.Value.NorthLatitude, outerArea.Value.WestLongitude);
            var rightDown = Map.ToScreenCoordinates(outerArea.Value.SouthLatitude, outerArea.Value.EastLongitude);
            if (!leftUp.HasValue || !rightDown.HasValue)
            {
                return new System.Windows.FrameworkElement[] { };
            }
            // Width and height of the area's bounding box in pixels; if either is under 20, no
            // shape is drawn, so a 15 × 40 pixel box shows nothing.
            var w = Math.Max(leftUp.Value.X, rightDown.Value.X) - Math.Min(leftUp.Value.X, rightDown.Value.X);
            var h = Math.Max(leftUp.Value.Y, rightDown.Value.Y) - Math.Min(leftUp.Value.Y, rightDown.Value.Y);
            if (w < 20 || h < 20)
                return new System.Windows.FrameworkElement[] { };

            var elements = new List<System.Windows.FrameworkElement>();
            var squareMeasureStyle = squareMeasure.SquareMeasureStyle;

            var polygon = new System.Windows.Shapes.Polygon
                        {
                            Stroke = squareMeasureStyle.BorderBrush,
                            StrokeThickness = squareMeasureStyle.Thickness,
                            StrokeDashArray = squareMeasureStyle.StrokeDashCollection,
                        };

            var locations = squareMeasure.Locations;
            // Batch results are matched to locations by index. A location past the end of the
            // batch result is projected on its own, and one that fails to project is skipped.
            var screenPoints = Map.ToScreenCoordinatesBatch(locations, false);
            for (var i = 0; i < locations.Length; i++)
            {
                var location = locations[i];
                var screenPoint = i < screenPoints.Length
                    ? (System.Windows.Point?)screenPoints[i]
                    : Map.ToScreenCoordinates(location);
                if (!screenPoint.HasValue)
                    continue;
                // Points are made relative to the north-west corner's screen point, so the polygon
                // lines up once the map places it at that anchor.
                var localPoint = new System.Windows.Point(screenPoint.Value.X - leftUp.Value.X,
                                                           screenPoint.Value.Y - leftUp.Value.Y);
                polygon.Points.Add(localPoint);
            }

            var color = squareMeasureStyle.FillColor;
            // Fill alpha is floor(255 × FillOpacity), as in the GDI drawer; the outline uses
            // BorderBrush as given.
            polygon.Fill = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromArgb((byte)Math.Floor(255*squareMeasureStyle.FillOpacity), 
                                                    color.R, 
                                                    color.G, 
                                                    color.B));

            elements.Add(polygon);

            return elements;
        }

        private System.Windows.FrameworkElement DrawMarker(Marker marker)
        {
            var radius = marker.Radius;
            // A size of 2 × Radius + 1 with a margin of −Radius on the left and top shifts the
            // circle so its centre sits at the anchored location; radius 5 gives an 11 pixel
            // circle moved 5 pixels up and left.
            var size = 2 * radius + 1;
            var circle = new System.Windows.Shapes.Ellipse
            {
                Stroke = new System.Windows.Media.SolidColorBrush(marker.BorderColor),
                StrokeThickness = marker.BorderThickness,
                Fill = new System.Windows.Media.SolidColorBrush(marker.Color),
                Width = size,
                Height = size,
                Margin = new System.Windows.Thickness(-radius, -radius, radius, radius)
            };
            // The highest Z index keeps the marker above the other children of its panel.
            System.Windows.Controls.Panel.SetZIndex(circle, int.MaxValue);
            return circle;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public void Refresh()
        {
        }
    }
}
