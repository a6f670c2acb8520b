/*
 * Hosts the Ingit ActiveX map control inside a WPF WindowsFormsHost and adapts it to the
 * GdiMapBase map contract. Plug creates the control and its host and subscribes to the control's
 * mouse and self-draw events; UnPlug detaches the handlers and nulls the fields. Nearly every
 * operation checks _core first, so calls made before Plug or after UnPlug do nothing or return
 * null. Coordinates are converted with Geo2Dev and Dev2Geo against the control's client rectangle,
 * and zooming halves or doubles CurScale. Each SelfDraw callback compares CurScale with the
 * previous draw to raise zoom changes, then lets the base class draw overlays on a GDI Graphics
 * built from the control's device context.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms.Integration;
using Evritro;
using Evritro.Interop;
using Scout.Explorer.Maps.IngitMap.Model;
using Scout.Explorer.Maps.IngitMap.Properties;
using Scout.Explorer.Maps.IngitMap.Settings;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Settings;

namespace Scout.Explorer.Maps.IngitMap
{
    using Scout.Plugins.Map.Client.Drawing;
    using Scout.Plugins.Map.Client.Map.Gdi;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Point = System.Windows.Point;

    public sealed class Map : GdiMapBase
    {
        private WindowsFormsHost _control;
        private AxGWControl _core;

        /// <summary>
        /// Backing value for MoveMapWithLeftBtnDown: it is set to false while a cursor captures the
        /// mouse and back to true on release.
        /// </summary>
        private bool _handleMoveMap;
        /// <summary>
        /// Scale seen at the previous SelfDraw. Starting at -1 makes the first draw always differ
        /// by more than 0.01 (for example 2000 against -1), so that first draw raises ZoomChanged.
        /// </summary>
        private double _lastScale;

        private bool isMapPreviewEnabled;
        public bool MapPreviewEnabled
        {
            get { return isMapPreviewEnabled; }
            set { isMapPreviewEnabled = value; }
        }

        public Map()
        {
            _lastScale = -1;
            AvailableMapItems = new ObservableCollection<IMapItem>();
            MapPreviewEnabled = false;
        }

        #region Base properties

        public override Guid Id
        {
            get { return new Guid(Resources.IngitMapFactoryCLSID); }
        }

        public override string Title
        {
            get { return Properties.Resources.MapName; }
        }

        public override GraphicSystemType GraphicSystemType
        {
            get { return GraphicSystemType.GDI; }
        }

        #endregion Properties

        #region Control Loaded/UnLoaded

        /// <summary>
        ///     插件初始化。
        /// </summary>
        public override void Plug()
        {
            base.Plug();

            // Create Map
            _core = new AxGWControl
                {
                    Dock = DockStyle.Fill,
                    Enabled = true
                };
            // Raw control mouse actions are translated into the base map's mouse events in
            // OnMouseAction; UnPlug removes both of these handlers.
            _core.MouseAction += OnMouseAction;
            _core.SelfDraw += CoreSelfDraw;

            // The WinForms control is wrapped so WPF can place it in its layout; MapControl
            // returns this host.
            _control = new WindowsFormsHost
                {
                    Child = _core,
                };
            // Loaded fires only once the host is in the visual tree, and OnControlLoaded finishes
            // setup there.
            _control.Loaded += OnControlLoaded;
        }

        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            // If UnPlug ran before the host loaded, _core is already null and the late Loaded
            // event is ignored.
            if (_core == null)
                return;

            // 因为这个很晚执行。所以写在这里。真正将鼠标的拖动交给Prism
            _core.ScrollBars = 0;
            RaiseLoadedEvent(sender, e);
        }

        public override void UnPlug()
        {
            base.UnPlug();
            if (_core != null)
            {
                _core.MouseAction -= OnMouseAction;
                _core.SelfDraw -= CoreSelfDraw;
                // Clearing _core sends every other member down its early-return path.
                _core = null;
            }

            if (_control != null)
            {
                _control.Loaded -= RaiseLoadedEvent;
                _control = null;
            }
            // Raised after the fields are cleared, so handlers already see the map as unplugged.
            RaiseUnloadedEvent();
        }

        /// <summary>
        /// 用户控件
        /// </summary>
        public override FrameworkElement MapControl
        {
            get { return _control; }
        }

        #endregion

        #region Map Operations

        /// <summary>
        ///     设置当前视野
        /// </summary>
        /// <param name="viewArea"></param>
        /// <param name="needAdjustment"></param>
        public override void SetViewArea(Area viewArea, bool needAdjustment = false)
        {
            // 如果没有就绪。直接返回
            if (_core == null || _core.IsDisposed)
            {
                return;
            }

            // View area
            double north = viewArea.NorthLatitude;
            double south = viewArea.SouthLatitude;
            double west = viewArea.WestLongitude;
            // The center is the midpoint of the bounds; for example, north 40 and south 30 give
            // latitude 35, and west 100 and east 120 give longitude 110.
            double east = viewArea.EastLongitude;

            // 放大到
            _core.CurScale = 2000;

            //设置中心位置
            SetMapCenter((north + south)/2, (west + east)/2);

            // previously draw is necessary
            Draw();

            // 左上角，如果不是
            while (IsInVisibleArea(north, west) || IsInVisibleArea(south, east))
            {
                // Starting from scale 2000, the loop halves CurScale (1000, 500, ...) while either
                // the north-west or the south-east corner still maps inside the client rectangle.
                // It stops once both corners fall outside. The scale is read before halving so the
                // check below can end the loop if the control keeps its old value.
                double lastScale = _core.CurScale;
                _core.CurScale /= 2;

                // 放到最大时已经不能再放
                if (Math.Abs(lastScale - _core.CurScale) < 0.001)
                    break;
            }

            // 再缩小一圈以保证整个视野在视界内
            while (!IsInVisibleArea(north, west) && !IsInVisibleArea(south, east))
            {
                // CurScale then doubles while both corners lie outside the rectangle, ending at
                // the first scale where at least one corner is visible again. The same
                // unchanged-scale check bounds this loop.
                double lastScale = _core.CurScale;
                _core.CurScale *= 2;

                // 放到最大时已经不能再放
                if (Math.Abs(lastScale - _core.CurScale) < 0.001)
                    break;
            }
        }

        /// <summary>
        /// 获得当前视野范围
        /// </summary>
        /// <returns></returns>
        public override Area? GetViewArea()
        {
            if (_core == null)
                return null;

            // The north-west and south-east geo corners come from the client rectangle's top-left
            // and bottom-right pixels. Right and Bottom are one past the last pixel column and
            // row.
            var rect = _core.ClientRectangle;
            var leftTop = ToGeoCoordinates(rect.Left, rect.Top);
            var rightBottom = ToGeoCoordinates(rect.Right, rect.Bottom);

            if (leftTop == null || rightBottom == null)
                return null;

            return new Area(leftTop.Value, rightBottom.Value);
        }


        /// <summary>
        ///     某点是否在当前视野中。
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <returns></returns>
        public override bool IsInVisibleArea(double latitude, double longitude)
        {
            if (_core == null)
                return false;


            int x, y;
            _core.Geo2Dev(latitude, longitude, out x, out y);
            // Rectangle.Contains includes Left and Top but excludes Right and Bottom, so on a
            // 800-pixel-wide control a point mapped to x = 800 counts as outside.
            return _core.ClientRectangle.Contains(x, y);
        }

        /// <summary>
        ///     转换/
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <returns></returns>
        public override Point? ToScreenCoordinates(double latitude, double longitude)
        {
            if (_core == null)
                return null;

            int x, y;
            _core.Geo2Dev(latitude, longitude, out x, out y);
            return new Point(x, y);
        }

        /// <summary>
        ///     反解
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public override Location? ToGeoCoordinates(double x, double y)
        {
            if (_core == null)
                return null;

            double latitude, longitude;
            // The casts truncate toward zero, so a WPF coordinate of 10.7 becomes pixel 10.
            _core.Dev2Geo((int) x, (int) y, out latitude, out longitude);

            return new Location(latitude, longitude);
        }

        /// <summary>
        /// 缩小1（数字变小）
        /// </summary>
        public override void ZoomIn()
        {
            if (_core == null)
                return;

            _core.CurScale /= 2;
        }

        /// <summary>
        /// 扩大1（数字变大）
        /// </summary>
        public override void ZoomOut()
        {
            if (_core == null)
                return;

            // ZoomIn halves and ZoomOut doubles the scale, so one of each restores the original;
            // for example, 4000 becomes 2000 and then 4000 again.
            _core.CurScale *= 2;
        }

        /// <summary>
        ///     全图显示
        /// </summary>
        public override void ShowAllMap()
        {
        }

        /// <summary>
        /// 设置中点
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        public override void SetMapCenter(double latitude, double longitude)
        {
            if (_core == null)
                return;

            _core.SetGeoCenter(latitude, longitude);
        }

        /// <summary>
        /// 刷新地图显示。
        /// </summary>
        public override void Draw()
        {
            if (_core == null)
                return;

            // Draw Map
            _core.Refresh();
        }

        public override void SetRotation(double degrees)
        {
            
        }

        /// <summary>
        ///     核心绘制事件。IngitMap 将对于当前绘制区域进行回调。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CoreSelfDraw(object sender, _IGWControlEvents_SelfDrawEvent e)
        {
            if (_core == null)
                return;

            // 当前比例尺
            var currentScale = _core.CurScale;

            // 如果Delta > 0.01, 则认为已经缩放
            if (Math.Abs(currentScale - _lastScale) > 0.01)
                RaiseZoomChanged();

            // The scale is recorded on every draw, so a zoom raises ZoomChanged once, on the first
            // draw at the new scale. For example, a draw at 2000 followed by one at 1000 raises
            // it; a later draw still at 1000 does not.
            _lastScale = currentScale;

            // Draw Graphics
            using (Graphics graphics = Graphics.FromHdc(new IntPtr(e.hDC)))
            {
                // The Graphics wraps the device context handed to this callback and is disposed
                // right after the overlay is drawn, so OnCoreSelfDraw must not keep it.
                OnCoreSelfDraw(graphics);
            }
        }

        /// <summary>
        /// 所有鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseAction(object sender, _IGWControlEvents_MouseActionEvent e)
        {
            // Each action is given both as control pixels and as geo coordinates to every raised
            // event.
            var controlPoint = new Point(e.x, e.y);
            var geoPoint = ToGeoCoordinates(controlPoint);

            // Any action value not listed here raises no event.
            switch (e.action)
            {
                case tagGWX_MouseAction.GWX_MA_LDown:
                    RaiseMouseLeftButtonDown(geoPoint, controlPoint);
                    break;

                case tagGWX_MouseAction.GWX_MA_RDown:
                    RaiseMouseRightButtonDown(geoPoint, controlPoint);
                    e.bHandled = 1; // 副作用是不处理右键。
                    break;

                case tagGWX_MouseAction.GWX_MA_LUp:
                    // A left release raises MouseClick before MouseLeftButtonUp, so click handlers
                    // run first.
                    RaiseMouseClick(geoPoint, controlPoint);
                    RaiseMouseLeftButtonUp(geoPoint, controlPoint);
                    break;

                case tagGWX_MouseAction.GWX_MA_RUp:
                    RaiseMouseRightButtonUp(geoPoint, controlPoint);
                    break;

                case tagGWX_MouseAction.GWX_MA_Move:
                    RaiseMouseMove(geoPoint, controlPoint);
                    break;
            }
        }

        public bool MoveMapWithLeftBtnDown
        {
            get { return _handleMoveMap; }
            set
            {
                _handleMoveMap = value;
                // Without a control only the field changes; with one, the control's left-button
                // mode switches between panning and doing nothing.
                if (_core != null)
                    _core.mouseLeftType = _handleMoveMap
                                              ? GWX_MouseType.GWX_MT_Move
                                              : GWX_MouseType.GWX_MT_Nothing;
            }
        }

        #endregion

        #region Draw On Map

        protected override void CoreRedraw()
        {
            // Copying the control to a local means the queued lambda still refreshes that same
            // control, even if UnPlug clears _core before the lambda runs.
            var core = _core;
            if (core == null)
                return;

            ThreadExtensions.BeginInvokeInUiThread(() => core.Refresh());
        }

        #endregion

        #region Change Map

        public void ChangeMap(IngitBaseItem mapItem)
        {
            try
            {
                var core = _core;
                if (core == null)
                    return;

                // When the host is not loaded yet, the change is retried on Loaded; the handler
                // removes itself after its first run.
                if (!MapControl.IsLoaded)
                {
                    var control = MapControl;
                    RoutedEventHandler handler = null;
                    // The handler is declared first and assigned afterward, so the lambda can
                    // refer to itself when it unsubscribes.
                    handler = (s, e) =>
                    {
                        control.Loaded -= handler;
                        ChangeMap(mapItem);
                    };
                    control.Loaded += handler;
                    return;
                }

                // A single map replaces the current one by setting MapName; otherwise the item is
                // handled as an atlas and each of its files is added in list order.
                if (mapItem is IngitMapItem)
                    core.MapName = ((IngitMapItem) mapItem).FileName;
                else
                {
                    foreach (var mapName in ((IngitAtlasItem) mapItem).FileNames)
                    {
                        core.AddMap(mapName, null);
                    }
                }
            }
            catch (AxHost.InvalidActiveXStateException ex)
            {
                // This exception comes from AxHost when the ActiveX control is used before it has
                // been created. It goes to the shared exception policy and the map change is
                // dropped.
                Infrastructure.ExceptionPolicy.Instance.HandleException(ex);
            }
        }

        #endregion

        public override void SavePicture(string filename, PictureFormats pictureFormat)
        {
            if (_core == null)
                return;
            var mapArea = GetViewArea();
            if (!mapArea.HasValue)
                return; 
            
            // Bounds are passed as north, west, south and east, at the control's current pixel
            // size. When no view area can be computed, nothing is saved.
            _core.getBitmap(filename, mapArea.Value.NorthLatitude, mapArea.Value.WestLongitude, mapArea.Value.SouthLatitude, mapArea.Value.EastLongitude, _core.Width, _core.Height, 0);
        }

        protected override void OnMouseCapture(ScoutCursor cursor)
        {
            base.OnMouseCapture(cursor);

            if (_core == null)
                return;

            // Panning is turned off while a tool captures the mouse, so left presses go to the
            // capture; release turns panning back on and restores the default cursor.
            MoveMapWithLeftBtnDown = false;
            _core.Cursor = GdiCursorFactory.GetCursor(cursor);
        }

        protected override void OnMouseCaptureRelease()
        {
            base.OnMouseCaptureRelease();

            if (_core == null)
                return;
            MoveMapWithLeftBtnDown = true;
            _core.Cursor = Cursors.Default;
        }

        #region IMap

        public override IMapItem SelectedMapItem { get; set; }

        public override ObservableCollection<IMapItem> AvailableMapItems { get; set; }

        /// <summary>
        /// Selects the stored map among the offered ones; an unknown id keeps the current one.
        /// </summary>
        public override void SetSetting(IMapSetting setting)
        {
            // A null setting makes the compared id null, so unless some item has a null id, the
            // current selection is kept.
            SelectedMapItem = AvailableMapItems.FirstOrDefault(item => item.Id == setting?.SelectedMapItemId) ?? SelectedMapItem;
        }

        public override IMapSetting GetSetting()
        {
            // The id is stored as text; with no selection it is null.
            return new IngitMapSettings
            {
                SelectedMapItemId = SelectedMapItem?.Id.ToString()
            };
        }

        /// <summary>
        /// The map is created only where the control can be hosted, so a created map is available.
        /// </summary>
        public override bool IsAvailable()
        {
            return true;
        }

        #endregion
    }
}
