// Stands in for GMap.NET's WPF map control (GMapControl) with the members 023 uses. It draws no tiles and no markers:
// it keeps the provider, centre, zoom, bearing and markers the code sets, converts between its own pixels and
// degrees with the Web Mercator projection (256-pixel tiles), pans while dragged with DragButton when CanDragMap,
// zooms with the wheel around the mouse, and raises OnPositionChanged, OnMapZoomChanged and OnMapTypeChanged.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsPresentation
{
    public class GMapControl : Control
    {
        private const double TileSize = 256;

        // Web Mercator stops where the world becomes a square: atan(sinh(pi)), about 85.05 degrees.
        private static readonly double MaxLatitude = Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI;

        private readonly ObservableCollection<GMapMarker> _markers = new ObservableCollection<GMapMarker>();

        private GMapProvider _mapProvider;
        private PointLatLng _position;
        private double _zoom;
        private bool _isDragging;
        private Point _dragPoint;

        public GMapControl()
        {
            MinZoom = 0;
            MaxZoom = 22;
            CanDragMap = true;
            DragButton = MouseButton.Left;
        }

        public event Action OnMapZoomChanged;
        public event Action<PointLatLng> OnPositionChanged;
        public event Action<GMapProvider> OnMapTypeChanged;

        #region Settings

        public GMapProvider MapProvider
        {
            get { return _mapProvider; }
            set
            {
                if (ReferenceEquals(_mapProvider, value))
                    return;
                _mapProvider = value;
                InvalidateVisual();
                var handler = OnMapTypeChanged;
                if (handler != null)
                    handler(value);
            }
        }

        public int MinZoom { get; set; }

        public int MaxZoom { get; set; }

        public MouseButton DragButton { get; set; }

        public bool CanDragMap { get; set; }

        public bool IgnoreMarkerOnMouseWheel { get; set; }

        public bool ShowCenter { get; set; }

        public MouseWheelZoomType MouseWheelZoomType { get; set; }

        public float Bearing { get; set; }

        public ObservableCollection<GMapMarker> Markers
        {
            get { return _markers; }
        }

        // No tiles are loaded, so there is nothing to reload.
        public void ReloadMap()
        {
            InvalidateVisual();
        }

        #endregion

        #region Position and zoom

        // Centre of the view.
        public PointLatLng Position
        {
            get { return _position; }
            set
            {
                _position = value;
                InvalidateVisual();
                var handler = OnPositionChanged;
                if (handler != null)
                    handler(value);
            }
        }

        // Kept between MinZoom and MaxZoom.
        public double Zoom
        {
            get { return _zoom; }
            set
            {
                var zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (zoom == _zoom)
                    return;
                _zoom = zoom;
                InvalidateVisual();
                var handler = OnMapZoomChanged;
                if (handler != null)
                    handler();
            }
        }

        public RectLatLng ViewArea
        {
            get
            {
                var topLeft = ToLatLng(0, 0);
                var bottomRight = ToLatLng(ActualWidth, ActualHeight);
                return RectLatLng.FromLTRB(topLeft.Lng, topLeft.Lat, bottomRight.Lng, bottomRight.Lat);
            }
        }

        // Centres the rectangle and takes the largest whole zoom that shows all of it; false while the control has no size.
        public bool SetZoomToFitRect(RectLatLng rect)
        {
            if (!(ActualWidth > 0) || !(ActualHeight > 0))
                return false;

            int zoom = MinZoom;
            for (int z = MaxZoom; z > MinZoom; z--)
            {
                double size = WorldSize(z);
                double width = (LngToX(rect.Right) - LngToX(rect.Left)) * size;
                double height = (LatToY(rect.Bottom) - LatToY(rect.Top)) * size;
                if (width <= ActualWidth && height <= ActualHeight)
                {
                    zoom = z;
                    break;
                }
            }

            double centreY = (LatToY(rect.Top) + LatToY(rect.Bottom)) / 2;
            Position = new PointLatLng(YToLat(centreY), (rect.Left + rect.Right) / 2);
            Zoom = zoom;
            return true;
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            double size = WorldSize(Zoom);
            double x = (LngToX(point.Lng) - LngToX(_position.Lng)) * size + ActualWidth / 2;
            double y = (LatToY(point.Lat) - LatToY(_position.Lat)) * size + ActualHeight / 2;
            return new GPoint((long)Math.Round(x), (long)Math.Round(y));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            return ToLatLng(x, y);
        }

        private PointLatLng ToLatLng(double x, double y)
        {
            double size = WorldSize(Zoom);
            double worldX = LngToX(_position.Lng) + (x - ActualWidth / 2) / size;
            double worldY = LatToY(_position.Lat) + (y - ActualHeight / 2) / size;
            return new PointLatLng(YToLat(worldY), worldX * 360 - 180);
        }

        // Width of the whole world in pixels at the zoom.
        private static double WorldSize(double zoom)
        {
            return TileSize * Math.Pow(2, zoom);
        }

        // Longitude and latitude to the world's 0..1 square (y grows southwards), and back.
        private static double LngToX(double lng)
        {
            return (lng + 180) / 360;
        }

        private static double LatToY(double lat)
        {
            lat = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, lat));
            double sin = Math.Sin(lat * Math.PI / 180);
            return 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI);
        }

        private static double YToLat(double y)
        {
            return Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y))) * 180 / Math.PI;
        }

        #endregion

        #region Mouse

        // Transparent, so that the control takes the mouse over its whole area.
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Handled || !CanDragMap || e.ChangedButton != DragButton)
                return;

            _isDragging = true;
            _dragPoint = e.GetPosition(this);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_isDragging)
                return;

            var point = e.GetPosition(this);
            var centre = ToLatLng(ActualWidth / 2 - (point.X - _dragPoint.X), ActualHeight / 2 - (point.Y - _dragPoint.Y));
            _dragPoint = point;
            Position = centre;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_isDragging || e.ChangedButton != DragButton)
                return;

            _isDragging = false;
            ReleaseMouseCapture();
        }

        // One zoom step per notch, keeping the point under the mouse where it is.
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Handled)
                return;

            var mouse = e.GetPosition(this);
            var pointed = ToLatLng(mouse.X, mouse.Y);
            var oldZoom = Zoom;
            Zoom = e.Delta > 0 ? Zoom + 1 : Zoom - 1;
            if (Zoom == oldZoom)
                return;

            double size = WorldSize(Zoom);
            double worldX = LngToX(pointed.Lng) - (mouse.X - ActualWidth / 2) / size;
            double worldY = LatToY(pointed.Lat) - (mouse.Y - ActualHeight / 2) / size;
            Position = new PointLatLng(YToLat(worldY), worldX * 360 - 180);
            e.Handled = true;
        }

        #endregion
    }
}
