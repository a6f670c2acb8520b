/*
 * Puts a WinForms city-guide control inside a WPF WindowsFormsHost and exposes it through the GDI
 * map base. Plug creates the control and connects its self-draw, load, mouse and zoom events to
 * the base's drawing and event raisers, and UnPlug removes the same handlers and drops both the
 * control and the host. The view, coordinate, zoom, drawing, capture and export calls are passed
 * on to that control, and while no control is plugged they return null, false or nothing. Settings
 * fill AvailableMapItems and SelectedMapItem, and ChangeMap hands a chosen item to the control as
 * one map file, as an atlas, or as both.
 */
namespace Scout.Explorer.Maps.CityGuideMap
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Forms.Integration;
    using Scout.Explorer.Maps.CityGuideMap.Core;
    using Scout.Explorer.Maps.CityGuideMap.Model;
    using Scout.Explorer.Maps.CityGuideMap.Properties;
    using Scout.Explorer.Maps.CityGuideMap.Settings;
    using Scout.Infrastructure;
    using Scout.Infrastructure.Geo;
    using Scout.Plugins.Map.Client.Drawing;
    using Scout.Plugins.Map.Client.Drawing.Gdi;
    using Scout.Plugins.Map.Client.Map;
    using Scout.Plugins.Map.Client.Map.Gdi;
    using Scout.Plugins.Map.Client.Settings;

    public sealed class Map : GdiMapBase
    {
        /// <summary>
        /// WPF host returned by MapControl, with _core as its child; like _core it is null before
        /// Plug and after UnPlug.
        /// </summary>
        private WindowsFormsHost _control;
        /// <summary>
        /// Control that draws the map and converts coordinates; methods copy it to a local and
        /// return early when it is null.
        /// </summary>
        private CityGuideControl _core;
        private bool _mapPreviewEnabled;
        private IMapItem _selectedMapItem;
        /// <summary>
        /// Backing list for AvailableMapItems, created in the constructor so that SetSetting can
        /// clear and refill it from the start.
        /// </summary>
        private ObservableCollection<IMapItem> _availableMapItems;

        public bool MapPreviewEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._mapPreviewEnabled;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._mapPreviewEnabled = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Map()
        {
            AvailableMapItems = new ObservableCollection<IMapItem>();
        }

        public override Guid Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Guid(StringLookup.Strings.Get(96)); }
        }

        public override string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Resources.MapName; }
        }

        public override GraphicSystemType GraphicSystemType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GraphicSystemType.CityGuide; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Plug()
        {
            base.Plug();
            // If any step below throws, UnPlug removes the handlers (removing one never attached
            // is harmless), clears both fields and raises the unloaded event, and the exception
            // then goes to the shared policy instead of the caller.
            try
            {
                this._core = new CityGuideControl();
                // Each handler attached here has a matching removal in UnPlug; keep the two lists
                // in step so a dropped control keeps no reference back to this map.
                this._core.SelfDraw += this.OnCoreSelfDraw;
                this._core.Load += base.RaiseLoadedEvent;
                this._core.MouseAction += this.OnMouseAction;
                this._core.ZoomChanged += base.RaiseZoomChanged;
                // The host is built only after the handlers are wired, so MapControl never returns
                // a control that lacks them.
                this._control = new WindowsFormsHost { Child = this._core };
                // Preview is reset to off on every Plug.
                this.MapPreviewEnabled = false;
            }
            catch (Exception ex)
            {
                UnPlug();
                ExceptionPolicy.Instance.HandleException(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UnPlug()
        {
            // The base unplugs first, and the unloaded event is raised at the end even when no
            // control was ever created.
            base.UnPlug();
            if (this._core != null)
            {
                this._core.MouseAction -= this.OnMouseAction;
                this._core.SelfDraw -= this.OnCoreSelfDraw;
                this._core.Load -= base.RaiseLoadedEvent;
                this._core.ZoomChanged -= base.RaiseZoomChanged;
                this._control = null;
                this._core = null;
            }
            base.RaiseUnloadedEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseAction(object sender, MouseActionEventArgs e)
        {
            // An OverflowException thrown while converting or raising drops this one mouse event;
            // any other exception still propagates.
            try
            {
                // The pixel position is converted once, and the same pixel and geo pair goes to
                // whichever base event matches the action.
                var pos = new Point(e.X, e.Y);
                var geoPos = base.ToGeoCoordinates(pos);
                switch (e.Action)
                {
                    case MouseActionType.LeftButtonDown:
                        base.RaiseMouseLeftButtonDown(geoPos, pos);
                        break;
                    case MouseActionType.RightButtonDown:
                        base.RaiseMouseRightButtonDown(geoPos, pos);
                        break;
                    // A left release raises the click before the button-up, so click handlers run
                    // first; a right release raises no click.
                    case MouseActionType.LeftButtonUp:
                        base.RaiseMouseClick(geoPos, pos);
                        base.RaiseMouseLeftButtonUp(geoPos, pos);
                        break;
                    case MouseActionType.RightButtonUp:
                        base.RaiseMouseRightButtonUp(geoPos, pos);
                        break;
                    case MouseActionType.MouseMove:
                        base.RaiseMouseMove(geoPos, pos);
                        break;
                    // Double clicks and wheel turns are not passed on as map events.
                    case MouseActionType.LeftButtonDoubleCilck:
                        break;
                    case MouseActionType.Wheel:
                        break;
                }
            }
            catch (OverflowException)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCoreSelfDraw(object sender, GdiGraphicsEventArgs e)
        {
            // The Graphics of the control's current paint is handed to the base drawing routine.
            base.OnCoreSelfDraw(e.Graphics);
        }

        public override FrameworkElement MapControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._control; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetViewArea(Area viewArea, bool needAdjustment = false)
        {
            var core = this._core;
            if (core == null)
                return;
            // needAdjustment is passed to the control unchanged.
            core.ShowGeoArea(viewArea, needAdjustment);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Area? GetViewArea()
        {
            var core = this._core;
            if (core == null)
            {
                return null;
            }
            // The top-left and bottom-right corners of the client area become the two corners of
            // the Area; if either conversion gives null, the whole result is null.
            var clientRectangle = this._core.ClientRectangle;
            var nullable = this.ToGeoCoordinates(clientRectangle.Left, clientRectangle.Top);
            var nullable2 = this.ToGeoCoordinates(clientRectangle.Right, clientRectangle.Bottom);
            if (!nullable.HasValue || !nullable2.HasValue)
            {
                return null;
            }
            return new Area(nullable.Value, nullable2.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsInVisibleArea(double latitude, double longitude)
        {
            var core = this._core;
            if (core == null)
            {
                return false;
            }
            // Screen coordinates are truncated to int before the hit test, and Rectangle.Contains
            // includes the left and top edges but excludes the right and bottom; with a width of
            // 800, x 799.9 becomes 799 and is inside, x 800 is outside, and x -0.5 truncates to 0
            // and counts as inside.
            var nullable = this.ToScreenCoordinates(latitude, longitude);
            return (nullable.HasValue &&
                    core.ClientRectangle.Contains(new System.Drawing.Point((int) nullable.Value.X, (int) nullable.Value.Y)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Point? ToScreenCoordinates(double latitude, double longitude)
        {
            var core = this._core;
            // Null means only that no control is plugged; otherwise the control's point is
            // returned as given.
            return ((core != null) ? ((Point?) core.GeoToScreen(latitude, longitude)) : null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Location? ToGeoCoordinates(double x, double y)
        {
            var core = this._core;
            // Both values are truncated toward zero before conversion, so (12.9, -0.4) is looked
            // up as pixel (12, 0).
            return ((core != null) ? core.ScreenToGeo((int) x, (int) y) : null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ZoomIn()
        {
            var core = this._core;
            if (core == null)
            {
                return;
            }
            // Zooms in only while the current scale is above 1000; at 1000 or below, the call does
            // nothing.
            if (this._core.CurScale > 1000)
            {
                this._core.ZoomIn();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ZoomOut()
        {
            var core = this._core;
            if (core == null)
            {
                return;
            }
            // Zooms out only while the current scale is below 30052305; at or above that value,
            // the call does nothing.
            if (this._core.CurScale < 30052305d)
            {
                this._core.ZoomOut();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShowAllMap()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetMapCenter(double latitude, double longitude)
        {
            var core = this._core;
            if (core == null)
            {
                return;
            }
            core.SetGeoCenter(latitude, longitude);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Draw()
        {
            var core = this._core;
            if (core == null)
            {
                return;
            }
            // Control.Refresh invalidates the whole control and repaints it at once, instead of
            // waiting for a later paint.
            core.Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeMap(IMapItem mapItem)
        {
            var core = this._core;
            if (core == null)
            {
                return;
            }
            // An atlas item is also a CityGuideMapItem, so it passes both casts: SetMap first gets
            // its FileName, which is null for the name-only atlas constructor, and then SetAtlas
            // gets the item. Any other IMapItem type changes nothing.
            var item = mapItem as CityGuideMapItem;
            if (item != null)
            {
                core.SetMap(item.FileName);
            }
            var mapItem2 = mapItem as CityGuideMapAtlasItem;
            if (mapItem2 != null)
            {
                core.SetAtlas(mapItem2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CoreRedraw()
        {
            var core = this._core;
            if (core != null)
            {
                core.Refresh();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseCapture(ScoutCursor cursor)
        {
            base.OnMouseCapture(cursor);
            var core = this._core;
            if (core != null)
            {
                // While the base holds a mouse capture, dragging with the left button no longer
                // moves the map, and the capture's cursor is mapped to a WinForms cursor.
                core.MoveMapWithLeftBtnDown = false;
                core.Cursor = GdiCursorFactory.GetCursor(cursor);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseCaptureRelease()
        {
            base.OnMouseCaptureRelease();
            var core = this._core;
            if (core != null)
            {
                // Releasing the capture turns left-button panning back on and restores the default
                // cursor.
                core.MoveMapWithLeftBtnDown = true;
                core.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        public override IMapItem SelectedMapItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._selectedMapItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._selectedMapItem = value; }
        }

        public override ObservableCollection<IMapItem> AvailableMapItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._availableMapItems; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._availableMapItems = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SavePicture(string filename, PictureFormats pictureFormat)
        {
            var core = this._core;
            if (core == null)
            {
                return;
            }
            // The control writes the image to filename in the given format; nothing is written
            // when no control is plugged.
            core.GetBitmap(filename, pictureFormat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetRotation(double degrees)
        {
        }

        /// <summary>
        /// Offers the map files and atlases of the setting and selects the stored one, or else the
        /// setting's own selection ("All Maps"); Draw then loads the selection into the control.
        /// </summary>
        public override void SetSetting(IMapSetting setting)
        {
            // A null setting, or one of another settings type, is replaced by a new default
            // CityGuideSettings.
            var cityGuideSettings = setting as CityGuideSettings ?? new CityGuideSettings();

            // The list is cleared and refilled in place, so the same collection instance stays
            // bound and observers see a reset followed by one add per item.
            AvailableMapItems.Clear();
            foreach (var item in cityGuideSettings.CityGuideMapItems)
            {
                AvailableMapItems.Add(item);
            }

            // Chooses the first listed item whose Id equals the stored id; if none matches,
            // including when no id is stored, the setting's SelectedMap is used and may be null.
            SelectedMapItem = AvailableMapItems.FirstOrDefault(item => item.Id == cityGuideSettings.SelectedMapItemId) ?? cityGuideSettings.SelectedMap;
        }

        public override IMapSetting GetSetting()
        {
            return new CityGuideSettings
            {
                CityGuideMapItems = AvailableMapItems.OfType<CityGuideMapItem>().ToList(),
                SelectedMapItemId = SelectedMapItem?.Id
            };
        }

        /// <summary>
        /// The map is created only where the control can be hosted, so a created map is available.
        /// </summary>
        public override bool IsAvailable()
        {
            return true;
        }
    }
}
