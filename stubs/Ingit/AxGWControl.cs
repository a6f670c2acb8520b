// Stands in for AxGWControl, the Windows Forms wrapper of the Ingit GW ActiveX map control, with the members
// 024 (IngitMap) uses. There is no COM here: it is a plain Control that draws no map. It keeps the maps, scale and
// centre the code sets, converts between screen and geographic coordinates (degrees) with a plain linear
// projection, and raises its own mouse and paint events as the control's MouseAction and SelfDraw.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evritro.Interop;

namespace Evritro
{
    public class AxGWControl : Control
    {
        // Earth radius in metres and the ground size of one screen pixel (96 dpi) at scale 1:1.
        private const double EarthRadius = 6378137.0;
        private const double MetresPerPixel = 0.0254 / 96.0;

        private readonly List<string> _maps = new List<string>();

        // Any positive start works; the code sets its own scale and centre.
        private double _curScale = 100000.0;
        private double _centreLatitude;
        private double _centreLongitude;
        private string _mapName;

        public event EventHandler<_IGWControlEvents_MouseActionEvent> MouseAction;
        public event EventHandler<_IGWControlEvents_SelfDrawEvent> SelfDraw;

        public int ScrollBars { get; set; }

        public GWX_MouseType mouseLeftType { get; set; }

        // Setting it replaces the loaded maps with this one.
        public string MapName
        {
            get { return _mapName; }
            set
            {
                _mapName = value;
                _maps.Clear();
                if (!string.IsNullOrEmpty(value))
                    _maps.Add(value);
                Invalidate();
            }
        }

        public void AddMap(string mapName, object style)
        {
            _maps.Add(mapName);
            Invalidate();
        }

        public double CurScale
        {
            get { return _curScale; }
            set
            {
                if (value <= 0 || double.IsNaN(value) || double.IsInfinity(value))
                    return;
                _curScale = value;
                Invalidate();
            }
        }

        public void SetGeoCenter(double latitude, double longitude)
        {
            _centreLatitude = latitude;
            _centreLongitude = longitude;
            Invalidate();
        }

        public void Geo2Dev(double latitude, double longitude, out int x, out int y)
        {
            x = (int)Math.Round(Width / 2.0 + (longitude - _centreLongitude) * PixelsPerDegree);
            y = (int)Math.Round(Height / 2.0 - (latitude - _centreLatitude) * PixelsPerDegree);
        }

        public void Dev2Geo(int x, int y, out double latitude, out double longitude)
        {
            longitude = _centreLongitude + (x - Width / 2.0) / PixelsPerDegree;
            latitude = _centreLatitude - (y - Height / 2.0) / PixelsPerDegree;
        }

        // Renders nothing: no picture file is written.
        public void getBitmap(string fileName, double north, double west, double south, double east, int width, int height, int flags)
        {
        }

        private double PixelsPerDegree
        {
            get { return EarthRadius * Math.PI / 180.0 / (_curScale * MetresPerPixel); }
        }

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
                handler(this, new _IGWControlEvents_SelfDrawEvent(unchecked((int)hdc.ToInt64())));
            }
            finally
            {
                e.Graphics.ReleaseHdc(hdc);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
                RaiseMouseAction(tagGWX_MouseAction.GWX_MA_LDown, e);
            else if (e.Button == MouseButtons.Right)
                RaiseMouseAction(tagGWX_MouseAction.GWX_MA_RDown, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
                RaiseMouseAction(tagGWX_MouseAction.GWX_MA_LUp, e);
            else if (e.Button == MouseButtons.Right)
                RaiseMouseAction(tagGWX_MouseAction.GWX_MA_RUp, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            RaiseMouseAction(tagGWX_MouseAction.GWX_MA_Move, e);
        }

        private void RaiseMouseAction(tagGWX_MouseAction action, MouseEventArgs e)
        {
            var handler = MouseAction;
            if (handler != null)
                handler(this, new _IGWControlEvents_MouseActionEvent(action, e.X, e.Y));
        }

        #endregion
    }
}
