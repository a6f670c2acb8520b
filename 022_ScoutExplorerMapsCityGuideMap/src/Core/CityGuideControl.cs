/*
 * A WinForms UserControl that hosts the AxCityGuideControl ActiveX map, creates it on Load, and
 * wraps chart loading, scale, zooming, screen capture and coordinate conversion. The public
 * members take degrees and convert to the radians the ActiveX control uses. ActiveX mouse and draw
 * events are converted through CityGuideEventsConverting and raised again as MouseAction, SelfDraw
 * and ZoomChanged. Mouse-down stores the drag and zoom start points, mouse-move reads them to
 * shift the map, and the self-draw handler paints over the map through the handle it receives.
 * _core stays null until Load; only ZoomIn, ZoomOut, GetBitmap and Refresh check for that.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AxCityGuideControlLib;
using Scout.Explorer.Maps.CityGuideMap.Model;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Drawing.Gdi;
using Scout.Plugins.Map.Client;


namespace Scout.Explorer.Maps.CityGuideMap.Core
{
    // ReSharper disable ClassTooBig
    internal class CityGuideControl : UserControl
    // ReSharper restore ClassTooBig
    {
        /// <summary>
        /// Set on a left mouse-down and cleared on left mouse-up or double click; while set,
        /// mouse-move drags the map.
        /// </summary>
        private bool _leftMouseDown;

        private bool _rightMouseDown;
        /// <summary>
        /// Start of the current drag step, moved to the cursor after each shift so every move
        /// applies only the newest delta.
        /// </summary>
        private Point _beginDragPoint;
        private Point _beginZoomPoint;
        private Point _curMousePoint;
        private Point _endZoomPoint;
        /// <summary>
        /// Position of the latest mouse-down, reported as the position of a following double click.
        /// </summary>
        private Point _lastClickPoint;
        private Point _beginDragCenterPoint;

        private readonly Color _frameColor;
        private readonly Pen _framePen;
        private readonly Brush _selectionBrush;
        private readonly Color _selectionColor;

        private AxCityGuideControl _core;
        private string _currentMapFileName;
        private bool _handleMoveMap;

        #region Events

        public event EventHandler<GdiGraphicsEventArgs> SelfDraw;
        public event EventHandler<MouseActionEventArgs> MouseAction;
        public event EventHandler ZoomChanged;

        #endregion

        #region Constructors and Finalizer

        public CityGuideControl()
        {
            // With -1 as the starting value, the first SelfDraw raises ZoomChanged for any scale
            // above -0.99.
            _lastScale = -1;
            MapPreviewEnabled = false;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // The ActiveX control is built on Load rather than here, so _core is null until the
            // control is loaded.
            Load += (s, e) => InitializeActiveX();
            // The selection fill is semi-transparent (alpha 70), so the map stays visible under
            // the rectangle; the frame pen is opaque.
            _selectionColor = Color.FromArgb(70, 41, 105, 171);
            _selectionBrush = new SolidBrush(_selectionColor);
            _frameColor = Color.FromArgb(51, 151, 255);
            _framePen = new Pen(_frameColor);
        }

        #endregion

        /// <summary>
        /// Признак того, что Activex контрол был правильно инициализирован.
        /// </summary>
        public bool IsInitialized { get; set; }

        #region Setup

        /// <summary>
        /// Runs once from Load. Any exception, including the one thrown when OcxState is null, goes
        /// to ExceptionPolicy; in that case IsInitialized stays false and InitJams is skipped.
        /// </summary>
        private void InitializeActiveX()
        {
            try
            {
                _core = new AxCityGuideControl { Dock = DockStyle.Fill };
                Controls.Add(_core);
                _core.EnableMouseWheel(true);
                _core.EnableLazyRedraw(true);
                _core.MouseDownEvent += AxCityGuideControlMouseDownEvent;

                _core.MouseUpEvent += AxCityGuideControlMouseUpEvent;
                _core.MouseMoveEvent += AxCityGuideControlMouseMoveEvent;
                _core.SelfDraw += AxCityGuideControlSelfDraw;
                _core.DblClick += AxCityGuideControlDblClick;
                _core.EnableDoubleBufferRedraw(true);

                // These action codes are passed to the ActiveX control unchanged; the trailing
                // comments name the button each call configures.
                _core.SetMouseButtonAction(3, 0);
                //Средняя кнопка

                _core.SetMouseButtonAction(8, 2);
                //Правая кнопка

                _core.SetMouseButtonAction(1, -1);
                //Левая кнопка
                MoveMapWithLeftBtnDown = true;

                if (_core.OcxState == null)
                {
                    throw new Exception();
                }

                // IsInitialized is set before InitJams, so a failure in InitJams is caught below
                // but leaves IsInitialized true.
                IsInitialized = true;
                InitJams();
            }
            catch (Exception e)
            {
                ExceptionPolicy.Instance.HandleException(e);
            }
        }

        private void InitJams()
        {
            // The casts to the plugin interfaces throw InvalidCastException if the returned COM
            // objects do not implement them; InitializeActiveX catches that.
            var contextSettings = (CityGuidePlugInLib.IContextSettings)_core.GetContextSettings();

            // показывать пробки там же 
            contextSettings.ShowJamsMode = 3;

            // все карты
            contextSettings.IsJamsOnlyOnActiveChart = false;

            var iJams = (CityGuidePlugInLib.IJams)_core.GetIJams();

            iJams.AutoApplying = true;

            Refresh();
        }

        public void SetAtlas(CityGuideMapAtlasItem item)
        {
            // Every chart in the catalog is removed first, so the atlas replaces all charts,
            // including one added by SetMap.
            var catalog = (CityGuidePlugInLib.ICatalog)_core.GetIChartsCatalog();
            catalog.RemoveAllCharts();

            foreach (var fileName in item.FileNames)
                _core.InsertChart(fileName);

            _core.ForceRedraw();
            Refresh();
        }

        // ReSharper disable once MethodTooLong
        public void SetMap(string mapFileName)
        {
            // Removes the chart inserted by the previous SetMap call before inserting the new one;
            // on the first call nothing is removed.
            if (!string.IsNullOrEmpty(_currentMapFileName))
            {
                _core.RemoveChart(_currentMapFileName);
            }

            _currentMapFileName = mapFileName;
            _core.InsertChart(_currentMapFileName);
        }
        #endregion

        #region Public Properties

        public double CurScale
        {
            get { return _core.GetScale(); }
            // Scales around the control centre; integer division, so a width of 801 gives x = 400.
            set { _core.SetScale(value, Width / 2, Height / 2); }
        }

        public bool MoveMapWithLeftBtnDown
        {
            get { return _handleMoveMap; }
            // MapPreviewEnabled is read only at this moment; changing it later has no effect until
            // this property is assigned again. Enabled with preview off passes 1, every other case
            // passes -1.
            set
            {
                _handleMoveMap = value;
                if (_handleMoveMap)
                {
                    _core.SetMouseButtonAction(1, MapPreviewEnabled ? -1 : 1);
                }
                else
                {
                    _core.SetMouseButtonAction(1, -1);
                }
            }
        }

        public bool MapPreviewEnabled { get; set; }

        #endregion

        /// <summary>
        /// The ActiveX control returns radians, which are converted to degrees, e.g. π/2 becomes
        /// 90. Returns null instead of throwing when the conversion overflows.
        /// </summary>
        public Location? ScreenToGeo(Int32 x, Int32 y)
        {
            double longitude = 0;
            double latitude = 0;
            try
            {
                _core.ScreenToGeo(x, y, ref longitude, ref latitude);
            }
            catch (OverflowException)
            { // Не известная ошибка возникавшая из-за нажатия на зум
                return null;
            }
            
            //Переводим в градусы полученные значения
            return new Location(longitude * 180 / Math.PI, latitude * 180 / Math.PI);
        }

        /// <summary>
        /// Same conversion but keeps radians and does not catch OverflowException;
        /// ZoomSelectedLocation uses it to pass values straight back to ShowGeoArea.
        /// </summary>
        private Location ScreenToGeoRadians(Int32 x, Int32 y)
        {
            double longitude = 0;
            double latitude = 0;
            _core.ScreenToGeo(x, y, ref longitude, ref latitude);
            return new Location(longitude, latitude);
        }

        /// <summary>
        /// Takes latitude first, while Location is constructed with longitude first; inputs are
        /// degrees converted to radians for the ActiveX control.
        /// </summary>
        public System.Windows.Point GeoToScreen(double lat, double lon)
        {
            double screenX = 0, screenY = 0;
            _core.GeoToScreen(lat * Math.PI / 180, lon * Math.PI / 180, ref screenX, ref screenY);
            return new System.Windows.Point(screenX, screenY);
        }

        public void SetGeoCenter(double lat, double lon)
        {
            _core.CenterGeoPoint(lat * Math.PI / 180, lon * Math.PI / 180);
        }

        public string FindNearestAddress(double lat, double lon)
        {
            return string.Empty;
        }

        #region Events Processing

        /// <summary>
        /// Multiplies the scale by 0.8 around the centre, e.g. 10000 becomes 8000.
        /// </summary>
        public void ZoomIn()
        {
            if (_core == null)
                return;
            double uZoom = _core.GetScale();
            _core.SetScale(uZoom * 0.8, Width / 2, Height / 2);
        }

        /// <summary>
        /// Divides by 0.8, e.g. 10000 becomes 12500. The scale is read as float first, so a zoom in
        /// followed by a zoom out can differ from the start value in the low digits.
        /// </summary>
        public void ZoomOut()
        {
            if (_core == null)
                return;
            float uZoom = (float)_core.GetScale();
            _core.SetScale(uZoom / 0.8, Width / 2, Height / 2);
        }

        /// <summary>
        /// Copies the on-screen pixels of the ActiveX area after a 200 ms pause, so the image is
        /// what the screen shows at that moment. Only Jpg and Bmp are written; any other format
        /// returns without creating a file.
        /// </summary>
        public void GetBitmap(string fileName, PictureFormats pictureFormat)
        {
            if (_core == null)
                return;
            System.Threading.Thread.Sleep(200);
            using (var bm = new Bitmap(Width, Height))
            {
                var g = Graphics.FromImage(bm);
                g.CopyFromScreen(PointToScreen(_core.Location), new Point(0, 0), _core.ClientSize);
                switch (pictureFormat)
                {
                    case PictureFormats.Jpg:
                        bm.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;
                    case PictureFormats.Bmp:
                        bm.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        break;
                    default:
                        return;
                }
            }
        }

        private void AxCityGuideControlMouseDownEvent(object sender, _DCityGuideControlEvents_MouseDownEvent e)
        {
            _lastClickPoint.X = e.x;
            _lastClickPoint.Y = e.y;

            // The converter maps every button code other than 1 and 2 to Left, so those presses
            // also start a drag here.
            var args = e.ToEventArgs();
            if (args.Button == MouseButtons.Left)
            {
                _leftMouseDown = true;
                _beginZoomPoint = new Point(args.X, args.Y);
                _endZoomPoint = new Point(args.X, args.Y);
                Cursor = Cursors.Arrow;
                _beginDragPoint = new Point(args.X, args.Y);
                _beginDragCenterPoint = new Point(Width / 2, Height / 2);
                Cursor = Cursors.Hand;
            }

            if (MouseAction != null)
            {
                if (args.Button == MouseButtons.Left)
                {
                    MouseAction(this, new MouseActionEventArgs(MouseActionType.LeftButtonDown, args.X, args.Y));
                }
                else if (args.Button == MouseButtons.Right)
                {
                    MouseAction(this, new MouseActionEventArgs(MouseActionType.RightButtonDown, args.X, args.Y));
                }
            }

            _curMousePoint = new Point(args.X, args.Y);

            // Nothing in this class sets _rightMouseDown to true, so this branch runs only if that
            // changes.
            if (_rightMouseDown)
            {
                _beginZoomPoint = _curMousePoint;
                _endZoomPoint = _curMousePoint;
            }
        }

        private void AxCityGuideControlMouseUpEvent(object sender, _DCityGuideControlEvents_MouseUpEvent e)
        {
            var args = e.ToEventArgs();
            if (args.Button == MouseButtons.Left)
            {
                Cursor = Cursors.Arrow;
                _leftMouseDown = false;
            }
            if (args.Button == MouseButtons.Left)
            {
                _leftMouseDown = false;
                // The scale is truncated to an int; when it equals either listed value, no
                // LeftButtonUp is raised, although the flag and cursor are still reset.
                switch ((int)_core.GetScale())
                { // Очень дурацкие проверки, но без них вылетает ошибка.
                    case 1000:
                    case 30052305:
                        break;
                    default:
                        if (MouseAction != null)
                        {
                            MouseAction(this, new MouseActionEventArgs(MouseActionType.LeftButtonUp, args.X, args.Y));
                        }
                        break;
                }
            }

            if (args.Button == MouseButtons.Right)
            {
                _rightMouseDown = false;
                if (MouseAction != null)
                {
                    MouseAction(this, new MouseActionEventArgs(MouseActionType.RightButtonUp, args.X, args.Y));
                }
            }
            Cursor = Cursors.Arrow;
        }

        private void AxCityGuideControlMouseMoveEvent(object sender, _DCityGuideControlEvents_MouseMoveEvent e)
        {
            var args = e.ToEventArgs();
            _curMousePoint = new Point(args.X, args.Y);

            // Moves the map by the cursor delta, e.g. start (100,100) and cursor (110,95) give
            // ShiftScreen(-10, 5), the opposite of the cursor movement.
            if (_leftMouseDown && MoveMapWithLeftBtnDown)
            {
                var ddx = _beginDragPoint.X - _curMousePoint.X;
                var ddy = _beginDragPoint.Y - _curMousePoint.Y;
                _beginDragPoint = _curMousePoint;

                _beginDragCenterPoint.X += ddx;
                _beginDragCenterPoint.Y += ddy;

                _core.ShiftScreen(ddx, ddy);
            }

            if (_rightMouseDown)
            {
                var curPoint = new Point(args.X, args.Y);

                // Clamps the point to the control bounds, 0..Width by 0..Height, so the stored end
                // point never falls outside the visible map.
                if (curPoint.Y < 0)
                {
                    curPoint.Y = 0;
                }
                if (curPoint.X < 0)
                {
                    curPoint.X = 0;
                }
                if (curPoint.Y > Height)
                {
                    curPoint.Y = Height;
                }
                if (curPoint.X > Width)
                {
                    curPoint.X = Width;
                }

                // IsEmptyPoint is true only when both coordinates are negative, so (0,0) still
                // counts as set and triggers a refresh.
                if (!IsEmptyPoint(_endZoomPoint))
                {
                    _core.Refresh();
                }
                _endZoomPoint = curPoint;
            }

            // MouseMove is raised on every move, whatever the button state.
            if (MouseAction != null)
            {
                MouseAction(this, new MouseActionEventArgs(MouseActionType.MouseMove, args.X, args.Y));
            }
        }

        private double _lastScale;
        /// <summary>
        /// Fires after the ActiveX control draws. A scale change larger than 0.01 since the
        /// previous draw raises ZoomChanged first; then handlers draw over the map through a
        /// Graphics built on the received device context.
        /// </summary>
        private void AxCityGuideControlSelfDraw(object sender, _DCityGuideControlEvents_SelfDrawEvent e)
        {
            var currScale = _core.GetScale();
            if (Math.Abs(currScale - _lastScale) > 0.01)
            {
                if (ZoomChanged != null)
                {
                    ZoomChanged(this, EventArgs.Empty);
                }
            }
            _lastScale = currScale;

            // The Graphics wraps the device context passed in by the ActiveX control and is
            // disposed in finally, even if a handler throws.
            var g = Graphics.FromHdc(new IntPtr(e.hDc));
            try
            {
                var handler = SelfDraw;
                if (handler != null)
                {
                    handler(this,
                            new GdiGraphicsEventArgs(g,
                                                     new System.Windows.Int32Rect(ClientRectangle.Left, ClientRectangle.Top,
                                                                                  ClientRectangle.Width,
                                                                                  ClientRectangle.Height)));
                }

                // The rectangle is normalised from the zoom start and the current cursor, e.g.
                // start (50,80) and cursor (20,100) give x 20, y 80, width 30, height 20.
                if (_beginZoomPoint != Point.Empty && _rightMouseDown)
                {
                    var point = PointToClient(MousePosition);
                    var rect = new Rectangle(Math.Min(_beginZoomPoint.X, point.X), Math.Min(_beginZoomPoint.Y, point.Y),
                                             Math.Abs(point.X - _beginZoomPoint.X), Math.Abs(point.Y - _beginZoomPoint.Y));
                    g.FillRectangle(_selectionBrush, rect);

                    g.DrawRectangle(_framePen, rect);
                }
            }
            catch (Exception eq)
            {
                ExceptionPolicy.Instance.HandleException(eq);
            }
            finally
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// With no MouseAction subscribers, the button flags are not reset either.
        /// </summary>
        private void AxCityGuideControlDblClick(object sender, EventArgs e)
        {
            if (MouseAction != null)
            {
                _leftMouseDown = false;
                _rightMouseDown = false;

                var args = new MouseActionEventArgs(MouseActionType.LeftButtonDoubleCilck, _lastClickPoint.X, _lastClickPoint.Y);
                MouseAction(this, args);
            }
        }

        /// <summary>
        /// The corners are swapped so that begin is top-left, which makes begin the north-west
        /// corner and end the south-east corner. With needAdjustment false, each side grows by
        /// 0.457 of the span. Example: latitudes 1.0 and 0.9 give an offset of 0.0457, so 1.0457
        /// and 0.8543 are shown. With needAdjustment true, the offset is 0 and the area is exact.
        /// </summary>
        private void ZoomSelectedLocation(Point beginPoint, Point endPoint, bool needAdjustment)
        {
            if (beginPoint.X > endPoint.X)
            {
                var temp = endPoint.X;
                endPoint.X = beginPoint.X;
                beginPoint.X = temp;
            }

            if (beginPoint.Y > endPoint.Y)
            {
                var temp = endPoint.Y;
                endPoint.Y = beginPoint.Y;
                beginPoint.Y = temp;
            }

            var beginLoc = ScreenToGeoRadians(beginPoint.X, beginPoint.Y);
            var endLoc = ScreenToGeoRadians(endPoint.X, endPoint.Y);

            var adjust = needAdjustment ? 0 : 0.457;

            var latOffset = (beginLoc.Latitude - endLoc.Latitude) * adjust;
            var lonOffset = (endLoc.Longitude - beginLoc.Longitude) * adjust;

            //Для того что-бы были видны подписи объектов, которые находятся
            //по краям выбранной области, увеличиваем ее.
            _core.ShowGeoArea(beginLoc.Latitude + latOffset,
                beginLoc.Longitude - lonOffset,
                endLoc.Latitude - latOffset,
                endLoc.Longitude + lonOffset);

            //Обновляем и выбранную область пунктиром и картинку, когда появится файл.
            Refresh();
        }

        /// <summary>
        /// Converts the area corners from degrees to screen pixels, truncates them to int, then
        /// hands them to ZoomSelectedLocation, which converts them back to radians.
        /// </summary>
        public void ShowGeoArea(Area area, bool needAdjustment = false)
        {
            var nw = GeoToScreen(area.NorthLatitude, area.WestLongitude);
            var se = GeoToScreen(area.SouthLatitude, area.EastLongitude);

            ZoomSelectedLocation(new Point((int)nw.X, (int)nw.Y), new Point((int)se.X, (int)se.Y), needAdjustment);
        }

        /// <summary>
        /// Point.Empty (0,0) is not treated as empty here; only a point with both coordinates
        /// negative is.
        /// </summary>
        private static bool IsEmptyPoint(Point pt)
        {
            return pt.X < 0 && pt.Y < 0;
        }

        #endregion

        /// <summary>
        /// This public method hides Control.Refresh, so calls to Refresh inside this class force an
        /// ActiveX redraw. Any exception from that redraw is discarded.
        /// </summary>
        public void Refresh()
        {
            if (_core != null)
            {
                try
                {
                    _core.ForceRedraw();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException) { }
                catch (System.Runtime.InteropServices.COMException) { }
                catch (System.Exception) { }
            }
        }
    }
}
