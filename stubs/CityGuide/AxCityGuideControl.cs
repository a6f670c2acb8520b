// Stands in for AxCityGuideControl, the Windows Forms wrapper of the CityGuide ActiveX map control
// (AxCityGuideControlLib), with the members Scout.Explorer.Maps.CityGuideMap uses. There is no COM here: it is a
// plain Control that draws no charts. It keeps the charts, scale and centre the code sets, converts between
// screen and geographic coordinates (radians, as the control takes them) with a plain linear projection, and
// raises its own mouse, double-click and paint events as the control's MouseDownEvent, MouseUpEvent,
// MouseMoveEvent, DblClick and SelfDraw.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CityGuidePlugInLib;

namespace AxCityGuideControlLib
{
    public class AxCityGuideControl : Control
    {
        // Earth radius in metres and the ground size of one screen pixel (96 dpi) at scale 1:1.
        private const double EarthRadius = 6378137.0;
        private const double MetresPerPixel = 0.0254 / 96.0;

        private readonly List<string> _charts = new List<string>();
        private readonly Catalog _catalog;
        private readonly ContextSettings _contextSettings = new ContextSettings();
        private readonly Jams _jams = new Jams();

        // Any positive start works; the code sets its own scale and centre.
        private double _scale = 100000.0;
        private double _centreLatitude;
        private double _centreLongitude;

        public AxCityGuideControl()
        {
            _catalog = new Catalog(_charts);
            // Created without persisted ActiveX state; the code only checks that there is one.
            OcxState = new AxHost.State(new MemoryStream(), 1, false, null);
        }

        public event EventHandler<_DCityGuideControlEvents_MouseDownEvent> MouseDownEvent;
        public event EventHandler<_DCityGuideControlEvents_MouseUpEvent> MouseUpEvent;
        public event EventHandler<_DCityGuideControlEvents_MouseMoveEvent> MouseMoveEvent;
        public event EventHandler<_DCityGuideControlEvents_SelfDrawEvent> SelfDraw;
        public event EventHandler DblClick;

        public AxHost.State OcxState { get; set; }

        #region Settings

        public void EnableMouseWheel(bool enable)
        {
        }

        public void EnableLazyRedraw(bool enable)
        {
        }

        public void EnableDoubleBufferRedraw(bool enable)
        {
            DoubleBuffered = enable;
        }

        // The control's own mouse actions (pan, zoom) are not reproduced; the code does its own.
        public void SetMouseButtonAction(int button, int action)
        {
        }

        public object GetContextSettings()
        {
            return _contextSettings;
        }

        public object GetIJams()
        {
            return _jams;
        }

        public object GetIChartsCatalog()
        {
            return _catalog;
        }

        #endregion

        #region Charts

        public void InsertChart(string fileName)
        {
            _charts.Add(fileName);
        }

        public void RemoveChart(string fileName)
        {
            _charts.Remove(fileName);
        }

        public void ForceRedraw()
        {
            Invalidate();
        }

        #endregion

        #region Scale and position

        public double GetScale()
        {
            return _scale;
        }

        // Keeps the point under (x, y) where it is.
        public void SetScale(double scale, int x, int y)
        {
            if (scale <= 0 || double.IsNaN(scale) || double.IsInfinity(scale))
                return;

            double latitude = 0, longitude = 0;
            ScreenToGeo(x, y, ref latitude, ref longitude);
            _scale = scale;
            _centreLongitude = longitude - (x - Width / 2.0) / PixelsPerRadian;
            _centreLatitude = latitude + (y - Height / 2.0) / PixelsPerRadian;
            Invalidate();
        }

        public void CenterGeoPoint(double latitude, double longitude)
        {
            _centreLatitude = latitude;
            _centreLongitude = longitude;
            Invalidate();
        }

        // Moves the view by (dx, dy) pixels.
        public void ShiftScreen(int dx, int dy)
        {
            _centreLongitude += dx / PixelsPerRadian;
            _centreLatitude -= dy / PixelsPerRadian;
            Invalidate();
        }

        // Centres the area and takes the largest scale that still shows all of it.
        public void ShowGeoArea(double north, double west, double south, double east)
        {
            _centreLatitude = (north + south) / 2;
            _centreLongitude = (west + east) / 2;

            double height = Math.Abs(north - south);
            double width = Math.Abs(east - west);
            if (Width > 0 && Height > 0 && (width > 0 || height > 0))
            {
                double pixelsPerRadian = Math.Min(width > 0 ? Width / width : double.MaxValue,
                                                  height > 0 ? Height / height : double.MaxValue);
                _scale = EarthRadius / (pixelsPerRadian * MetresPerPixel);
            }
            Invalidate();
        }

        public void ScreenToGeo(int x, int y, ref double latitude, ref double longitude)
        {
            longitude = _centreLongitude + (x - Width / 2.0) / PixelsPerRadian;
            latitude = _centreLatitude - (y - Height / 2.0) / PixelsPerRadian;
        }

        public void GeoToScreen(double latitude, double longitude, ref double x, ref double y)
        {
            x = Width / 2.0 + (longitude - _centreLongitude) * PixelsPerRadian;
            y = Height / 2.0 - (latitude - _centreLatitude) * PixelsPerRadian;
        }

        private double PixelsPerRadian
        {
            get { return EarthRadius / (_scale * MetresPerPixel); }
        }

        #endregion

        #region Events

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var handler = SelfDraw;
            if (handler == null)
                return;

            var hdc = e.Graphics.GetHdc();
            try
            {
                handler(this, new _DCityGuideControlEvents_SelfDrawEvent(unchecked((int)hdc.ToInt64())));
            }
            finally
            {
                e.Graphics.ReleaseHdc(hdc);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var handler = MouseDownEvent;
            if (handler != null)
                handler(this, new _DCityGuideControlEvents_MouseDownEvent(ButtonCode(e.Button), 0, e.X, e.Y));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var handler = MouseUpEvent;
            if (handler != null)
                handler(this, new _DCityGuideControlEvents_MouseUpEvent(ButtonCode(e.Button), 0, e.X, e.Y));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var handler = MouseMoveEvent;
            if (handler != null)
                handler(this, new _DCityGuideControlEvents_MouseMoveEvent(ButtonCode(e.Button), 0, e.X, e.Y));
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            var handler = DblClick;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        // 1 is the left button and 2 the right one, as the code reads them.
        private static short ButtonCode(MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.Left:
                    return 1;
                case MouseButtons.Right:
                    return 2;
                default:
                    return 0;
            }
        }

        #endregion

        #region Plug-in objects

        private sealed class Catalog : ICatalog
        {
            private readonly List<string> _charts;

            public Catalog(List<string> charts)
            {
                _charts = charts;
            }

            public void RemoveAllCharts()
            {
                _charts.Clear();
            }
        }

        private sealed class ContextSettings : IContextSettings
        {
            public int ShowJamsMode { get; set; }

            public bool IsJamsOnlyOnActiveChart { get; set; }
        }

        private sealed class Jams : IJams
        {
            public bool AutoApplying { get; set; }
        }

        #endregion
    }
}
