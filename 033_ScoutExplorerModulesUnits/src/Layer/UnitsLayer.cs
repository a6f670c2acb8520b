/*
 * Keeps a cache of map markers keyed by unit id, rebuilds it from each unit list given to
 * UpdateUnits, and draws it through UnitDrawHelper with a drawer chosen from the map's graphic
 * system. Each rebuild can cluster nearby units into groups by their screen rectangles, hides the
 * grouped units from individual drawing, and builds WPF animations that move and turn a unit
 * between two navigation fixes. Map events drive the rest. Zoom and view-area changes resize,
 * refresh or fully redraw the layer. Clicks are tested against groups, then an open infobox, then
 * unit icons, before UnitSelected is raised. Unit PropertyChanged notifications add, remove or
 * redraw single markers without a rebuild, and rebuilds, clears and click tests run under
 * _updateLocker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Scout.Explorer.Modules.Units.Grouping;
using Scout.Explorer.Modules.Units.Layer.Data;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client.Animation;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Point = System.Windows.Point;

namespace Scout.Explorer.Modules.Units.Layer
{
    /// <summary>
    ///     <see cref="UnitsLayer" /> draws units on the map.
    /// </summary>
    public class UnitsLayer : ILayer
    {
        #region Animation
        /// <summary>
        /// When false, DrawUnits passes null animations and CreateAnimation also returns null, so
        /// markers jump straight to their new positions. Default is false, set in
        /// SetDefaultAnimationParams.
        /// </summary>
        public bool UseAnimation { get; set; }

        /// <summary>
        /// Length of each move, turn and moving-flag animation built by CreateAnimation, whatever
        /// the gap between the two fixes. Default is 10 seconds.
        /// </summary>
        public TimeSpan AnimationDuration { get; set; }

        /// <summary>
        /// Largest gap between the old and new NavigationTime that is still animated; a wider gap
        /// gets no animation. Default is 60 seconds.
        /// </summary>
        public TimeSpan MaximumAnimationInterval { get; set; }

        /// <summary>
        /// Cap on the number of units that could animate in one DrawUnits pass. Above it, animation
        /// is off for the whole pass. Default is 100.
        /// </summary>
        public int MaxAnimationObjects { get; set; }
        #endregion Animation

        #region Groupping
        /// <summary>
        /// When false, UpdateGroupping returns no groups and group clicks are ignored. Zoom changes
        /// then only resize the layer instead of redrawing it.
        /// </summary>
        public bool IsGrouppingEnabled { get; set; }
        /// <summary>
        /// Passed as the first argument to GroupBuilder.BuildGroups on every rebuild; default is 3.
        /// </summary>
        public int GrouppingMinUnitsCount { get; set; }
        #endregion Groupping

        #region UnitSelected
        /// <summary>
        /// A unit was selected event
        /// </summary>
        public event EventHandler<UnitEventArgs> UnitSelected;
        #endregion UnitSelected

        /// <summary>
        ///     Initializes a new instance of the <see cref="UnitsLayer" /> class.
        /// </summary>
        public UnitsLayer()
        {
            // The layer starts visible, with empty group and grouped-unit arrays so later lookups
            // over them need no null checks. Grouping and animation defaults are applied last.
            _isVisible = true;
            _drawLocker = new object();
            _units = new Dictionary<int, UnitLayerItem>();
            _updateLocker = new object();
            _groups = new GroupLayerItem[0];
            _grouppedUnits = new UnitViewModel[0];
            SetDefaultGrouppingParams();
            SetDefaultAnimationParams();
        }

        #region IsVisible
        /// <summary>
        /// Property as boolean for IsVisible layer 
        /// </summary>
        public bool IsVisible
        {   
            get { return _isVisible; }

            set
            {
                // Assigning the same value neither redraws nor clears.
                if (_isVisible == value)
                {
                    return;
                }

                _isVisible = value;

                if (_isVisible)
                {
                    // Becoming visible redraws from the cached units plus the grouped units.
                    // Hiding only removes the drawn layer and keeps the cache, so units come back
                    // without a new UpdateUnits call.
                    DrawLayer();
                }
                else
                {
                    ClearLayer();
                }
            }
        }
        #endregion IsVisible

        #region Public Methods

        #region NEW, WTF

        /// <summary>
        /// Clears this layer by deleting all units attached to this layer.
        /// </summary>
        public void Clear()
        {
            // Holds the update lock so a concurrent UpdateUnits or click test never sees the cache
            // half-cleared.
            lock (_updateLocker)
            {
                ClearLayer();
                foreach (var unitId in _units.Keys.ToArray()) // Copy - is needed to remove current element from iterated collection
                {
                    var unit = _units[unitId];
                    if (unit == null || unit.Unit == null)
                    {
                        return;
                    }
                    // Unsubscribing stops a dropped unit's later property changes from adding it
                    // back through OnUnitPropertyChanged.
                    unit.Unit.PropertyChanged -= OnUnitPropertyChanged;
                    unit.IsDrawed = false;
                    _units.Remove(unitId);
                }

                // The final clear and the fresh empty arrays return the layer to its state after
                // construction, apart from visibility and map.
                _units.Clear();
                _grouppedUnits = new UnitViewModel[0];
                _groups = new GroupLayerItem[0];
            }
        }

        /// <summary>
        /// Gets the Z index.
        /// </summary>
        public int ZIndex
        {
            // Fixed Z order for this layer; the value cannot be configured.
            get { return 1000000; }
        }        
        #endregion NEW, WTF

        /// <summary>
        ///     Creates the drawer.
        /// </summary>
        /// <returns>Drawer</returns>
        private IUnitDrawer CreateDrawer(IMap map)
        {
				// Picks the drawer type from the map's graphic system and casts the map to the
				// matching interface. Any other system yields null, and the drawing paths that
				// check _drawer then return early.
				switch (map.GraphicSystemType)
				{
					case GraphicSystemType.Wpf:
						return new WpfUnitDrawer((Scout.Plugins.Map.Client.Map.Wpf.IWpfMap)map, this);
					case GraphicSystemType.Gdi:
						return new GdiUnitDrawer((Scout.Plugins.Map.Client.Map.Gdi.IGdiMap)map, this);
					default:
						return null;
				}
        }

        /// <summary>
        ///     Changes the map.
        /// </summary>
        /// <param name="oldMap">The old map.</param>
        /// <param name="newMap">The new map.</param>
        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            // Detaches from the map held in _map, not from the oldMap argument, so the handlers
            // removed are the ones the previous call added.
            if (_map != null)
            {
                _map.RemoveHandlerZoomChanging(OnMapZoomChanging);
                _map.RemoveHandlerZoomChanged(OnMapZoomChanged);
                _map.RemoveHandlerViewAreaChanged(OnMapViewAreaChanged);
                _map.RemoveHandlerMouseClick(OnMapClickHandler);
                // Runs while _drawer still holds the old map's drawer, so the old map's drawing is
                // removed before the drawer is replaced.
                ClearLayer();
            }

            _map = newMap;

            if (_map != null)
            {
                // The drawer is created before the handlers and before DrawLayer, which needs it
                // to draw the cached units on the new map.
                _drawer = CreateDrawer(_map);

                _map.AddHandlerZoomChanging(this, OnMapZoomChanging);
                _map.AddHandlerZoomChanged(this, OnMapZoomChanged);
                _map.AddHandlerViewAreaChanged(this, OnMapViewAreaChanged);
                _map.AddHandlerMouseClick(this, OnMapClickHandler);

                DrawLayer();
            }
            else
            {
                // With no map, _drawer is null, and DrawLayer, ClearLayer and ChangeZoom do
                // nothing until a map is set again.
                _drawer = null;
            }
        }

        /// <summary>
        ///     Updates the units.
        /// </summary>
        /// <param name="units">The units.</param>
        public void UpdateUnits(IList<UnitViewModel> units)
        {
            // A null list is ignored and the current drawing stays. An empty list instead removes
            // every cached unit in DrawUnits.
            if (units == null)
            {
                return;
            }
            // Serializes rebuilds with clicks, Clear and property-change handling, which all read
            // or write _units.
            lock (_updateLocker)
            {
                DrawUnits(units);
            }
        }

        #endregion Public Methods

        #region Handlers

        /// <summary>
        /// The map raises zoom changing and then zoom changed; PrepareChangeZoom replaces
        /// _drawedLayer before ChangeZoom resizes or redraws it.
        /// </summary>
        private void OnMapZoomChanged(object sender, EventArgs e)
        {
            ChangeZoom();
        }

        private void OnMapZoomChanging(object sender, EventArgs e)
        {
            PrepareChangeZoom();
        }

        private void OnMapViewAreaChanged(object sender, EventArgs e)
        {
            ChangeViewArea();
        }

        private void OnMapClickHandler(object sender, LocationEventArgs locationEventArgs)
        {
            // The click arrives in root coordinates. The map's origin is passed along so a group
            // popup can be placed in main-window coordinates.
            var rootScreenPoint = _map.GetOriginByRootElement();
            ProcessMapClick(
                new Point(locationEventArgs.ScreenX, locationEventArgs.ScreenY), // root coordinates
                new Point(rootScreenPoint.X, rootScreenPoint.Y)); // adapter coordinates
        }
        #endregion Handlers

        #region Map Click

        private void ProcessMapClick(Point screenPoint, Point originByRootElement)
        {
            // The result is captured inside the lock and the event is raised after release, so
            // UnitSelected handlers never run while _updateLocker is held.
            bool isUnitClicked = false;
            UnitViewModel clickedUnit = null;

            lock (this._updateLocker)
            {
                // Check group click.
                if (ProcessGroupMapClick(screenPoint, originByRootElement))
                {
                    // A group hit opens its popup and ends handling; no unit is selected.
                    return;
                }

                // The infobox clicking prior above, for cases when the unit and the infobox were overlapping.
                if (ProcessUnitInfoClick(screenPoint, originByRootElement))
                {
                    return;
                }

                // Only units that have a location and are drawn are hit-tested, in reverse
                // enumeration order of _units. The first hit wins.
                var descending = _units.Values
                    .Where(u => u.Location.HasValue && u.IsDrawed)
                    .Reverse()
                    .ToList();

                var screenPointsRaw = new List<Point>(descending.Count);
                foreach (var unit in descending)
                {
                    if (unit == null)
                    {
                        continue;
                    }

                    // While a unit animates, its point follows the animation target, so a click
                    // hits the marker where it is drawn now, not at its final location.
                    Point? screenPoint2;
                    if (unit.Animation == null || unit.Animation.Target == null)
                    {
                        if (unit.Location.HasValue)
                        {
                            screenPoint2 = _map.ToScreenCoordinates(unit.Location.Value);
                        }
                        else
                        {
                            screenPoint2 = null;
                        }
                    }
                    else
                    {
                        screenPoint2 = AnimatedMapObject.GetScreenPoint(unit.Animation.Target);
                    }

                    if (screenPoint2.HasValue)
                    {
                        // screenPointsRaw is read by the same index as descending in the next
                        // loop.
                        screenPointsRaw.Add(screenPoint2.Value);
                    }
                }

                for (var i = 0; i < descending.Count; i++)
                {
                    var unit = descending[i];
                    if (unit == null)
                    {
                        continue;
                    }

                    // A unit whose current icon has no size cannot be hit and is skipped.
                    var iconSize = unit.Unit.CurrentIcon.Size ?? Size.Empty;
                    if (iconSize.IsEmpty)
                    {
                        continue;
                    }

                    var unitScreenPoint = screenPointsRaw[i];
                    var iconOffset = iconSize.Width > iconSize.Height ? iconSize.Width : iconSize.Height;  // Offset should be nonzero to avoid icon cropping.

                    // The hit area is a square whose side is the larger icon dimension, centred on
                    // the unit point. For example, a 32 by 24 icon accepts clicks less than 16
                    // pixels away on each axis.
                    if (Math.Abs(unitScreenPoint.X - screenPoint.X) < iconOffset / 2 &&
                        Math.Abs(unitScreenPoint.Y - screenPoint.Y) < iconOffset / 2)
                    {
                        isUnitClicked = true;
                        clickedUnit = unit.Unit;
                        // Stops at the first hit, so overlapping icons report only one unit.
                        break;
                    }
                }
            }

            if (isUnitClicked)
            {
                var handler = UnitSelected;
                if (handler != null)
                {
                    handler(this, new UnitEventArgs(clickedUnit));
                }
            }
        }

        #region Unit Click
        /// <summary>
        /// Re-draw info view.
        /// </summary>
        /// <param name="data"></param>
        public void RedrawUnitInfoView(UnitInfoBoxData data)
        {
            // Looks first for a cached unit with a location. Failing that, a grouped unit gets a
            // temporary layer item so its infobox can still be shown.
            UnitLayerItem unitItem = _units.Values.FirstOrDefault(item => item.Location.HasValue && item.Unit.UnitId == data.UnitId);

            if (unitItem == null)
            {
                var unit = _grouppedUnits.FirstOrDefault(item => item.UnitId == data.UnitId);

                if (unit == null)
                {
                    return;
                }

                unitItem = new UnitLayerItem(unit);
            }

            // Any infobox already on the layer is removed first, so only the one added below
            // remains.
            UnitDrawHelper.RemoveUnitInfobox(_drawer, _drawedLayer);

            // A second request for a unit whose infobox is open acts as a toggle: the box stays
            // removed and the flag is cleared.
            if (unitItem.IsInfoboxOpend == true)
            {
                unitItem.IsInfoboxOpend = false;

                return;
            }

            // The command given to the infobox calls back into this method with its data, which
            // closes the box through the toggle above.
            var infoboxViewModel = new UnitInfoboxViewModel(data, new DelegateCommand<UnitInfoBoxData>(targetItem => RedrawUnitInfoView(targetItem)));

            Point? point;

            if (unitItem.Animation == null || unitItem.Animation.Target == null)
            {
                if (unitItem.Location.HasValue)
                {
                    point = _map.ToScreenCoordinates(unitItem.Location.Value);
                }
                else
                {
                    point = null;
                }
            }
            else
            {
                point = AnimatedMapObject.GetScreenPoint(unitItem.Animation.Target);
            }

            var screenPoint = point.Value;
            var infoboxItem = new UnitInfoboxItem { Infobox = infoboxViewModel, Location = screenPoint, Id = data.UnitId };

            UnitDrawHelper.AddUnitInfobox(_drawer, _drawedLayer, infoboxItem);

            // Marks only this unit's infobox as open; ProcessUnitInfoClick later finds the open
            // unit by this flag.
            foreach (var item in _units.Values)
            {
                if (item.UnitId != unitItem.UnitId)
                {
                    item.IsInfoboxOpend = false;
                }
                else
                {
                    unitItem.IsInfoboxOpend = true;
                }
            }

            // A unit taken from the grouped set is added to the cache and drawn on its own, so its
            // marker shows beside the infobox.
            if (!_units.ContainsKey(unitItem.UnitId))
            {
                AddUnit(unitItem);

                unitItem.IsDrawed = true;
                var drawer = _drawer;
                if (drawer == null)
                {
                    return;
                }
                UnitDrawHelper.AddUnit(drawer, _drawedLayer, unitItem);

                // Set here because the flag loop above only visited units already in the cache,
                // and this one joined it just now.
                unitItem.IsInfoboxOpend = true;
            }
        }
        #endregion Unit Click

        #region Group Click
        public bool ProcessGroupMapClick(Point screenPoint, Point originByRootElement)
        {
            // Group hits are tested only while grouping is on and at least one group exists.
            if (!this.IsGrouppingEnabled)
            {
                return false;
            }

            if (this._groups.Length == 0)
            {
                return false;
            }

            // All group centres are projected in one batch call; the result is indexed like
            // _groups.
            var groupsCentersScreen =
                this._map.ToScreenCoordinatesBatch(
                    this._groups.Select(x => x.Group.GeoCenter).ToArray(),
                    false);

            for (int i = 0; i < this._groups.Length; i++)
            {
                var group = this._groups[i];
                if (group == null)
                {
                    continue;
                }

                // The group's rendered size is its hit area. Groups whose rendered size is empty
                // are skipped.
                var offset = group.RenderedEnclosingRectangleSize;
                if (offset.IsEmpty)
                {
                    continue;
                }

                var groupCenterScreen = groupsCentersScreen[i];

                groupCenterScreen.X = groupCenterScreen.X + group.RenderedEnclosingRectangleMargin.Top;    // Top and Left accounted for capacity. Such cluster implementation.
                groupCenterScreen.Y = groupCenterScreen.Y + group.RenderedEnclosingRectangleMargin.Left;

                // Tests half the rendered width and height around the shifted centre. An 80 by 40
                // rectangle accepts clicks less than 40 pixels away horizontally and 20 pixels
                // vertically.
                if (Math.Abs(groupCenterScreen.X - screenPoint.X) < offset.Width / 2 &&
                    Math.Abs(groupCenterScreen.Y - screenPoint.Y) < offset.Height / 2)
                {
                    var popupPointAdapterCoordinates = new Point(screenPoint.X + originByRootElement.X, screenPoint.Y + originByRootElement.Y); // Convert to Root coordinates
                    ShowGroupPopUp(group.Group, popupPointAdapterCoordinates);

                    return true;
                }
            }

            return false;
        }
        #endregion Group Click

        #region Click Horror
        public bool ProcessUnitInfoClick(Point screenPoint, Point originByRootElement)
        {
            // With no drawn layer or no visible infobox there is no infobox click to handle.
            if (this._drawedLayer == null)
            {
                return false;
            }

            if (this._drawedLayer.VisibleInfobox == null)
            {
                return false;
            }

            // The open infobox belongs to the first cached unit with IsInfoboxOpend set, which
            // RedrawUnitInfoView sets for a single unit.
            var unit = this._units.Values.FirstOrDefault(item => item.Location.HasValue && item.IsInfoboxOpend);

            if (unit == null)
            {
                return false;
            }

            // The infobox regions are anchored to the unit's current screen point, which follows
            // the animation target while the unit animates.
            Point? point;

            if (unit.Animation == null || unit.Animation.Target == null)
            {
                if (unit.Location.HasValue)
                {
                    point = _map.ToScreenCoordinates(unit.Location.Value);
                }
                else
                {
                    point = null;
                }
            }
            else
            {
                point = AnimatedMapObject.GetScreenPoint(unit.Animation.Target);
            }

            if (!point.HasValue)
            {
                return false;
            }

            Point infoboxPoint = point.Value;

            // Click regions are fixed pixel offsets from the unit point. A band from 25 pixels
            // left to 110 pixels right of it, between 60 and 40 pixels above it, runs the settings
            // command.
            if ((screenPoint.X > infoboxPoint.X - 25) && (screenPoint.X < (infoboxPoint.X + 110)))
            {
                if ((screenPoint.Y > (infoboxPoint.Y - 60)) && (screenPoint.Y < infoboxPoint.Y - 40))
                {
                    this._drawedLayer.VisibleInfobox.Model.ShowUnitSettingsCommand.Execute();
                }
            }

            // A 20 by 20 pixel square, 105 to 125 pixels right of the point and 250 to 230 pixels
            // above it, runs the close command with the infobox data.
            if ((screenPoint.X > infoboxPoint.X + 105) && (screenPoint.X < (infoboxPoint.X + 125)))
            {
                if ((screenPoint.Y > (infoboxPoint.Y - 250)) && (screenPoint.Y < infoboxPoint.Y - 230))
                {
                    UnitInfoboxViewModel model = _drawedLayer.VisibleInfobox.Model;
                    model.CloseInfoboxCommand.Execute(model.Data);
                }
            }

            // Returns false on every path, even after a command has run, so ProcessMapClick goes
            // on to the unit hit test.
            return false;
        }

        #endregion

        /// <summary>
        /// The popup lists the group's units. A selection in the list is forwarded as this layer's
        /// UnitSelected, and moving the mouse out of the list closes the popup.
        /// </summary>
        private void ShowGroupPopUp(Group group, Point rootScreenPoint)
        {
            var model = new GroupListViewModel(group);
            var groupListView = new GroupListView
            {
                Model = model,
            };

            var popup = new Popup
            {
                Child = groupListView,
            };
            groupListView.MouseLeave += (s, e) => popup.IsOpen = false;
            model.UnitSelected += (o, e) =>
            {
                // Empty selections from the list raise nothing.
                if (e == null || e.Unit == null)
                {
                    return;
                }
                var handdler = this.UnitSelected;
                if (handdler != null)
                {
                    handdler(this, e);
                }
            };

            // The popup opens transparent so UpdateLayout can measure the list before it is
            // placed; opacity is restored after the offsets are set.
            popup.Opacity = 0;
            popup.IsOpen = true;

            popup.UpdateLayout();

            // Converts the point from main-window coordinates to screen coordinates, in which the
            // popup offsets are given here.
            var point = Application.Current.MainWindow.PointToScreen(rootScreenPoint);
            // Centres the list on the click and clamps the top at 0. A 300 pixel list at screen Y
            // 100 would start at -50, so it is placed at 0. The horizontal offset is not clamped.
            var topOffset = point.Y - groupListView.ActualHeight / 2;
            popup.VerticalOffset = topOffset > 0 ? topOffset : 0;
            popup.HorizontalOffset = point.X - groupListView.ActualWidth / 2;

            popup.Opacity = 1;
        }
        #endregion Map Click

        #region Drawing

        private void ChangeViewArea()
        {
            // Both fields are copied to locals so the null checks and the call see the same
            // objects.
            var drawer = _drawer;
            var drawedLayer = _drawedLayer;
            if (drawer != null && drawedLayer != null)
            {
                UnitDrawHelper.RefreshLayer(drawer, drawedLayer);
            }
        }

        /// <summary>
        /// With grouping on, groups depend on screen distances that change with zoom, so the layer
        /// is fully rebuilt. Without grouping, the existing layer is only resized with no groups.
        /// </summary>
        private void ChangeZoom()
        {
            if (_drawer != null)
            {
                if (this.IsGrouppingEnabled)
                {
                    this.DrawLayer();
                }
                else
                {
                    ResizeLayer();
                }
            }
        }

        private void PrepareChangeZoom()
        {
            // Prepares the layer before the zoom step; the helper's result replaces _drawedLayer.
            _drawedLayer = UnitDrawHelper.PrepareResizeLayer(_drawer, _drawedLayer);
        }

        private void ResizeLayer()
        {
            _drawedLayer = UnitDrawHelper.ResizeLayer(_drawer, _drawedLayer, new GroupLayerItem[0]);
        }

        private void DrawLayer()
        {
            // Checked again inside the lock because ChangeMap replaces _drawer without taking this
            // lock.
            if (_drawer == null)
            {
                return;
            }
            lock (_updateLocker)
            {
                if (_drawer == null)
                {
                    return;
                }
                var units = _units;
                if (units != null)
                {
                    // Rebuilds from the cached units plus the grouped units, which DrawUnits
                    // removed from the cache. Union also drops duplicates, so a unit found in both
                    // is passed once.
                    var unions =
                        (from udi in units
                         where udi.Value != null
                         select udi.Value.Unit)
                        .Union(_grouppedUnits)
                        .ToArray();
                    DrawUnits(unions);
                }
            }
        }

        private void ClearLayer()
        {
            if (_drawer == null)
            {
                return;
            }
            // Takes _drawLocker, not _updateLocker; Clear calls this while already holding
            // _updateLocker.
            lock (_drawLocker)
            {
                if (_drawer == null)
                {
                    return;
                }
                // Every cached unit is marked not drawn, so OnUnitPropertyChanged treats them as
                // hidden until a redraw.
                foreach (var unit in _units.Values)
                {
                    unit.IsDrawed = false;
                }
                UnitDrawHelper.RemoveLayer(_drawer, _drawedLayer);
            }
        }

        private void DrawUnits(IList<UnitViewModel> units)
        {
            // A hidden layer ignores the list entirely, cache included. DrawLayer rebuilds from
            // the old cache when the layer becomes visible again.
            if (!IsVisible)
            {
                return;
            }

            if (units == null)
            {
                return;
            }

            Debug.WriteLine("--------Draw units:  {0}", units.Count);

            // Get all units
            var allUnitsDictionary = new Dictionary<int, UnitViewModel>(units.Count);
            foreach (var unit in units)
            {
                if (unit == null)
                {
                    continue;
                }

                // A later entry with the same UnitId overwrites an earlier one, so duplicates
                // count once in the removal check.
                allUnitsDictionary[unit.UnitId] = unit;
            }

            foreach (var unitLayerItem in this._units.Values)
            {
                // Open-infobox flags are reset on every rebuild, so ProcessUnitInfoClick finds no
                // open unit until RedrawUnitInfoView sets one again.
                unitLayerItem.IsInfoboxOpend = false;
            }

            // Ids missing from the new list are collected before _units changes, because removing
            // while enumerating the keys would throw.
            var removedUnitsIds = new List<int>(this._units.Count);
            foreach (var unitId in _units.Keys)
            {
                if (!allUnitsDictionary.ContainsKey(unitId))
                {
                    removedUnitsIds.Add(unitId);
                }
            }

            // Grouping runs on the full list; _grouppedUnits receives the units that fall inside
            // groups.
            this._groups = UpdateGroupping(units, out this._grouppedUnits);

            var unitsUngroupped = new Dictionary<int, UnitViewModel>();
            foreach (var u in this._grouppedUnits ?? new UnitViewModel[0])
            {
                if (u == null)
                {
                    continue;
                }

                unitsUngroupped[u.UnitId] = u;
            }

            // For example, 150 units with 60 in groups leave 90 that may animate. That is within
            // the default cap of 100, so animation stays on if UseAnimation is set.
            int animatingUnitsCount = units.Count - unitsUngroupped.Count;// When grouping is enabled, some of the units are excluded from drawing and should have no animation.

            bool isAnimationEnabled = this.UseAnimation && !(animatingUnitsCount > this.MaxAnimationObjects);

            // Draw all not selected
            foreach (var u in units)
            {
                // Unselected units are handled here and selected ones in the second loop; the two
                // loops are otherwise the same.
                if (u == null || u.IsSelected)
                {
                    continue;
                }

                var oldUnit = _units.ContainsKey(u.UnitId) ? _units[u.UnitId] : null;
                // A fresh layer item is built from the view model each time. For a cached unit,
                // UpdateUnit copies its values into the cached item, so the object in _units stays
                // the same.
                var newUnit = new UnitLayerItem(u);

                // Hidden and grouped units are not drawn individually, and a cached entry is only
                // marked not drawn here. Grouped entries are dropped from the cache after both
                // loops.
                if (!newUnit.Unit.IsVisible || unitsUngroupped.ContainsKey(newUnit.UnitId)) // Exclude grouped units.
                {
                    if (oldUnit != null)
                    {
                        oldUnit.IsDrawed = false;   
                    }
                }
                else
                {
                    if (oldUnit == null)
                    {
                        // For a new unit, old and new NavigationTime are the same, so
                        // CreateAnimation returns null and the unit appears without animation.
                        newUnit.Animation = isAnimationEnabled ? CreateAnimation(newUnit, newUnit) : null;
                        AddUnit(newUnit);
                    }
                    else
                    {
                        // Animates from the cached location and angle to the new ones.
                        newUnit.Animation = isAnimationEnabled ? CreateAnimation(oldUnit, newUnit) : null;
                        UpdateUnit(oldUnit, newUnit, isAnimationEnabled);
                    }
                }
            }

            // Draw selected, so the units stay on top of the rest of units.
            foreach (var u in units)
            {
                if (u == null || u.IsSelected == false)
                {
                    continue;
                }

                var oldUnit = _units.ContainsKey(u.UnitId) ? _units[u.UnitId] : null;
                var newUnit = new UnitLayerItem(u);

                if (!newUnit.Unit.IsVisible || unitsUngroupped.ContainsKey(newUnit.UnitId)) // Exclude grouped units.
                {
                    if (oldUnit != null)
                    {
                        oldUnit.IsDrawed = false;
                    }
                }
                else
                {
                    if (oldUnit == null)
                    {
                        newUnit.Animation = isAnimationEnabled ? CreateAnimation(newUnit, newUnit) : null;
                        AddUnit(newUnit);
                    }
                    else
                    {
                        newUnit.Animation = isAnimationEnabled ? CreateAnimation(oldUnit, newUnit) : null;
                        UpdateUnit(oldUnit, newUnit, isAnimationEnabled);
                    }
                }
            }

            foreach (var id in removedUnitsIds)
            {
                // Removal comes after both loops. RemoveUnit clears IsDrawed, drops the entry and
                // unsubscribes from the unit.
                RemoveUnit(_units[id]);
            }

            foreach (var unit in unitsUngroupped ?? new Dictionary<int, UnitViewModel>())
            {
                if (unit.Value == null)
                {
                    continue;
                }
                // Grouped units leave the cache but stay subscribed, so a selection or tracking
                // change on one lets OnUnitPropertyChanged add it back individually. Removing
                // before adding keeps a single subscription.
                unit.Value.PropertyChanged -= this.OnUnitPropertyChanged;
                unit.Value.PropertyChanged += this.OnUnitPropertyChanged;

                if (this._units.ContainsKey(unit.Key))
                {
                    this._units.Remove(unit.Key);
                }
            }

            // Only drawn, visible cached units go to the drawer, together with the groups.
            var unitsToDraw =
                this._units.Values
                    .Where(u => u.IsDrawed && u.Unit != null && u.Unit.IsVisible)
                    .ToArray();

            // Redraw layer
            this._drawedLayer = UnitDrawHelper.RemoveLayer(this._drawer, this._drawedLayer);
            // The layer is removed and rebuilt in full on every pass; each helper result replaces
            // _drawedLayer.
            this._drawedLayer = UnitDrawHelper.DrawLayer(this._drawer, unitsToDraw, this._groups);

            // Start animations
            foreach (var unit in unitsToDraw)
            {
                // Animations start only after the new layer has been drawn.
                if (unit.Animation != null)
                {
                    unit.Animation.Begin();
                }
            }
        }

        private void UpdateUnit(UnitLayerItem oldUnit, UnitLayerItem newUnit, bool useAnimation)
        {
            // Both arguments must be non-null; the asserts fire only in debug builds.
            Debug.Assert(oldUnit != null);
            Debug.Assert(newUnit != null);

            // An old animation that has not started yet is discarded.
            if (oldUnit.Animation != null && oldUnit.Animation.IsStarted == false)
            {
                oldUnit.Animation = null;   // No sense to continue that started in future animation.
            }

            // A running old animation is stopped only when a new one replaces it.
            if (oldUnit.Animation != null && newUnit.Animation != null)
            {
                oldUnit.Animation.Stop();
            }

            // Without a new animation the values are copied at once and the unit is marked drawn.
            if (!useAnimation || newUnit.Animation == null)
            {
                this.ApplyUnitChanges(oldUnit, newUnit);

                oldUnit.IsDrawed = true;
                return;
            }

            // A unit that was not drawn or had no animation adopts the new animation and becomes
            // drawn; ApplyUnitChanges then sets the same animation again.
            if (oldUnit.IsDrawed == false || oldUnit.Animation == null)
            {
                oldUnit.Animation = newUnit.Animation;
                oldUnit.IsDrawed = true;
            }

            this.ApplyUnitChanges(oldUnit, newUnit);
        }

        private void ApplyUnitChanges(UnitLayerItem unit, UnitLayerItem newUnit)
        {
            // Copies each value into the cached item, so the instance held in _units stays the one
            // that click tests and property handlers look up.
            unit.Unit = newUnit.Unit;
            unit.Location = newUnit.Location;
            unit.NavigationTime = newUnit.NavigationTime;
            unit.Angle = newUnit.Angle;
            unit.IsMoving = newUnit.IsMoving;
            unit.Animation = newUnit.Animation;
            unit.IsSelected = newUnit.IsSelected;
            unit.IsTracked = newUnit.IsTracked;
        }

        private void OnUnitPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Senders that are not UnitViewModel are ignored.
            var unit = sender as UnitViewModel;
            if (unit == null)
            {
                return;
            }

            // A visibility change adds or removes only this marker, without rebuilding the layer.
            if (e.PropertyName == "IsVisible")
            {
                // Units not in the cache, such as grouped ones, are ignored for visibility
                // changes.
                var unitItem = _units.ContainsKey(unit.UnitId) ? _units[unit.UnitId] : null;
                if (unitItem == null)
                {
                    return;
                }
                var drawer = _drawer;
                if (drawer == null)
                {
                    return;
                }

                if (unit.IsVisible)
                {
                    // The drawn state is checked before the lock, so a repeated notification with
                    // the same value does nothing.
                    if (unitItem.IsDrawed) return;
                    lock (_updateLocker)
                    {
                        unitItem.IsDrawed = true;
                        UnitDrawHelper.AddUnit(drawer, _drawedLayer, unitItem);
                    }
                }
                else
                {
                    if (unitItem.IsDrawed == false) return;
                    lock (_updateLocker)
                    {
                        unitItem.IsDrawed = false;
                        UnitDrawHelper.RemoveUnit(drawer, _drawedLayer, unitItem);
                    }
                }
            }

            // Selection and tracking changes also reach grouped units, which are not cached. Such
            // a unit is added to the cache and drawn on its own.
            if (e.PropertyName == "IsSelected" || e.PropertyName == "Tracking")
            {
                var drawer = _drawer;
                if (drawer == null)
                {
                    return;
                }

                var unitItem = _units.ContainsKey(unit.UnitId) ? _units[unit.UnitId] : null;
                if (unitItem == null)
                {
                    // AddUnit marks the new item drawn and subscribes again; the lookup after it
                    // fetches the created item.
                    AddUnit(unit);

                    unitItem = _units.ContainsKey(unit.UnitId) ? _units[unit.UnitId] : null;
                    if (unitItem == null)
                    {
                        return;
                    }

                    unitItem.IsSelected = unit.IsSelected;
                    unitItem.IsTracked = unit.Tracking;
                    lock (_updateLocker)
                    {
                        if (unit.IsVisible)
                        {
                            unitItem.IsDrawed = true;
                            UnitDrawHelper.AddUnit(drawer, _drawedLayer, unitItem);
                        }
                        else
                        {
                            unitItem.IsDrawed = false;
                            UnitDrawHelper.RemoveUnit(drawer, _drawedLayer, unitItem);
                        }
                    }
                    return;
                }

                unitItem.IsSelected = unit.IsSelected;
                unitItem.IsTracked = unit.Tracking;
                lock (_updateLocker)
                {
                    // A hidden unit keeps its new selection and tracking flags but is only marked
                    // not drawn; nothing is redrawn.
                    if (!unit.IsVisible)
                    {
                        unitItem.IsDrawed = false;
                        return;
                    }

                    unitItem.IsDrawed = true;
                    // A cached, visible marker is redrawn in place to show the new selection or
                    // tracking state.
                    UnitDrawHelper.RedrawUnit(_drawer, _drawedLayer, unitItem);
                }
            }
        }

        private void AddUnit(UnitViewModel unit)
        {
            // Null view models are ignored; others are wrapped in a new layer item.
            if (unit == null)
            {
                return;
            }

            AddUnit(new UnitLayerItem(unit));
        }

        private void AddUnit(UnitLayerItem unit)
        {
            // Adding marks the item drawn and overwrites any cached entry with the same id. The
            // handler is removed before it is added, so repeated adds keep one subscription.
            unit.IsDrawed = true;
            _units[unit.UnitId] = unit;
            unit.Unit.PropertyChanged -= OnUnitPropertyChanged;
            unit.Unit.PropertyChanged += OnUnitPropertyChanged;
        }

        private void RemoveUnit(UnitLayerItem unit)
        {
            // Undoes AddUnit: the item is marked not drawn, dropped from the cache and
            // unsubscribed.
            unit.IsDrawed = false;
            _units.Remove(unit.UnitId);
            unit.Unit.PropertyChanged -= OnUnitPropertyChanged;
        }

        private void SetDefaultAnimationParams()
        {
            // Animation is off by default.
            this.UseAnimation = false;
            this.MaxAnimationObjects = 100;
            this.AnimationDuration = TimeSpan.FromSeconds(10);
            this.MaximumAnimationInterval = TimeSpan.FromSeconds(60);
        }

        /// <summary>
        ///     Creates the animation.
        /// </summary>
        /// <param name="oldUnit">The old unit.</param>
        /// <param name="newUnit">The new unit.</param>
        /// <returns>Animtion</returns>
        private MapObjectAnimation CreateAnimation(UnitLayerItem oldUnit, UnitLayerItem newUnit)
        {
            // Returns null when animation is off, when either item is null, when a fix time or
            // location is missing or the times are equal, or when the fixes are more than
            // MaximumAnimationInterval apart.
            if (!this.UseAnimation)
            {
                return null;
            }

            if (oldUnit == null)
            {
                return null;
            }

            if (newUnit == null)
            {
                return null;
            }

            // With the defaults, fixes 30 seconds apart animate over 10 seconds, while fixes 90
            // seconds apart do not animate.
            if ((oldUnit.NavigationTime == newUnit.NavigationTime)
                || oldUnit.NavigationTime == null
                || newUnit.NavigationTime == null
                || oldUnit.Location == null
                || newUnit.Location == null
                || (newUnit.NavigationTime.Value - oldUnit.NavigationTime.Value) > MaximumAnimationInterval)
            {
                return null;
            }

            if (oldUnit.Location == null || newUnit.Location == null)
            {
                return null;
            }

            var duration = new Duration(AnimationDuration);

            var oldLocation = oldUnit.Location.Value;
            var newLocation = newUnit.Location.Value;

            var oldAngle = oldUnit.Angle;
            var newAngle = newUnit.Angle;
            // A negative heading is first moved into the 0 to 360 range.
            if (newAngle < 0)
            {
                newAngle = 360 + newAngle;
            }

            // When the turn would exceed 180 degrees, the target is shifted by -360 so the
            // rotation takes the shorter way. For example, old 10 and new -30: the new angle
            // becomes 330, the gap of 320 triggers the shift back to -30, and the unit turns 40
            // degrees instead of 320.
            if ((newAngle - oldAngle) > 180)
            {
                newAngle = newAngle - 360;
                if (newAngle < 0 && oldAngle < 0)
                {
                    oldAngle = 360 + oldAngle;
                    newAngle = 360 + newAngle;
                }

                // Stored back on the new item so the angle copied into the cache matches the
                // animation's end value.
                newUnit.Angle = newAngle;
            }

            var angleAnimationPoint = new DoubleAnimation
            {
                From = oldAngle,
                To = newAngle,
                Duration = duration
            };

            var locationAnimation = new PointAnimation
            {
                From = LocationPointAnimation.ToAnimationPoint(oldLocation),
                To = LocationPointAnimation.ToAnimationPoint(newLocation),
                Duration = duration
            };

            // The moving flag uses discrete key frames: true at the start if either fix is moving,
            // then the new fix's value at the end.
            var movingAnimation = new ObjectAnimationUsingKeyFrames
            {
                Duration = duration
            };
            movingAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.Zero),
                Value = oldUnit.IsMoving || newUnit.IsMoving
            });
            movingAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame
            {
                KeyTime = KeyTime.FromTimeSpan(duration.TimeSpan),
                Value = newUnit.IsMoving
            });

            // FillBehavior.HoldEnd keeps the last animated values once the duration ends; the
            // fourth constructor argument is null.
            var mapObjectAnimation = new MapObjectAnimation(locationAnimation, angleAnimationPoint, movingAnimation, null)
            {
                FillBehavior = FillBehavior.HoldEnd,
            };
            return mapObjectAnimation;
        }

        #endregion Drawing

        #region Grouping

        private void SetDefaultGrouppingParams()
        {
            // Grouping is off by default.
            this.IsGrouppingEnabled = false;
            this.GrouppingMinUnitsCount = 3;
        }

        /// <param name="units">Set of all units.</param>
        private GroupLayerItem[] UpdateGroupping(IEnumerable<UnitViewModel> units, out UnitViewModel[] grouppedUnits)
        {
            var allGrouppedUnits = new List<UnitViewModel>();
            var newGroups = new List<GroupLayerItem>();

            // With grouping off, there are no groups and no grouped units.
            if (!this.IsGrouppingEnabled)
            {
                grouppedUnits = new UnitViewModel[0];
                return newGroups
                    .ToArray();
            }

            // Only units that have a location and are unselected, untracked and visible can join a
            // group. Selected and tracked units never do.
            var groupableUnits = units.Where(u => 
                u.Location.HasValue &&
                u.IsSelected == false &&
                u.Tracking == false && 
                u.IsVisible == true).ToList();
            var quadItems = this.CreateGroupQuadItems(groupableUnits);

            // The enclosing area is the bounding box of all unit rectangles and is passed to
            // GroupBuilder with the items and the minimum count.
            var enclosingArea = this.CreateGroupEnclosingArea(quadItems);
            var groupManager = new GroupBuilder();
            var groups =
                groupManager.BuildGroups(this.GrouppingMinUnitsCount, quadItems, enclosingArea);

            // Group ids start at 1, follow the order BuildGroups returns, and are reassigned on
            // every rebuild.
            var uniqueId = 1;
            foreach (var @group in groups)
            {
                var groupModel = new GroupLayerItem(uniqueId, @group);
                // Each group's items are cast back to UnitViewModel and gathered into the
                // grouped-units output.
                allGrouppedUnits.AddRange(groupModel.Group.Items.Select(s => s.Item as UnitViewModel));

                newGroups.Add(groupModel);
                uniqueId++;
            }

            grouppedUnits = allGrouppedUnits.ToArray();

            return newGroups
                .ToArray();
        }

        private QuadScreenArea CreateGroupEnclosingArea(IEnumerable<QuadItem> quadItems)
        {
            // Bounds start inverted, so the first item sets all four. With no items, the returned
            // area keeps int.MaxValue as top and int.MinValue as bottom.
            int t = int.MaxValue;
            int b = int.MinValue;
            int l = int.MaxValue;
            int r = int.MinValue;

            foreach (var quadItem in quadItems)
            {
                if (quadItem.ScreenArea.Top < t)
                {
                    t = quadItem.ScreenArea.Top;
                }

                if (quadItem.ScreenArea.Bottom > b)
                {
                    b = quadItem.ScreenArea.Bottom;
                }

                if (quadItem.ScreenArea.Left < l)
                {
                    l = quadItem.ScreenArea.Left;
                }

                if (quadItem.ScreenArea.Right > r)
                {
                    r = quadItem.ScreenArea.Right;
                }
            }

            return new QuadScreenArea(t, b, l, r);
        }

        /// <summary>
        /// Creates the group quad items - set of elements that store geographical and screen coordinates.
        /// </summary>
        /// <param name="units">Units to build quad items for.</param>
        /// <returns></returns>
        private QuadItem[] CreateGroupQuadItems(IList<UnitViewModel> units)
        {
            if (units == null)
            {
                return new QuadItem[0];
            }

            var newQuadItems = new List<QuadItem>();

            // Locations are collected in unit order, skipping null units and units without a
            // location.
            var locations = new List<Location>(units.Count);
            foreach (var unit in units)
            {
                if (unit == null)
                {
                    continue;
                }
                if (unit.Location != null)
                {
                    locations.Add(unit.Location.Value);
                }
            }

            Point[] screenPoints = new Point[0];
            // Locations are projected in one batch call. With no map or no locations, no quad
            // items are built.
            if (locations.Count > 0 && _map != null)
            {
                screenPoints = _map.ToScreenCoordinatesBatch(locations, false) ?? new Point[0];
            }
            // unitIndex walks the same units as the loop above, in the same order, so it indexes
            // both screenPoints and locations.
            int unitIndex = -1;

            if (screenPoints.Length == 0)
            {
                return new QuadItem[0];
            }

            foreach (var unit in units)
            {
                if (unit == null)
                {
                    continue;
                }
                if (unit.Location == null)
                {
                    continue;
                }

                // Incremented before the icon and NaN checks, so a skipped unit still uses its
                // index and later units stay aligned.
                unitIndex++;
				
                var imageSize = unit.CurrentIcon.Size;

                if (imageSize == null)
                {
                    continue;
                }

                // Units whose projected point has a NaN coordinate are left out.
                if (double.IsNaN(screenPoints[unitIndex].X))
                    continue;
                if (double.IsNaN(screenPoints[unitIndex].Y))
                    continue;

                try
                {
                    // The rectangle extends one full icon size on each side, twice the icon
                    // overall. A point at (100, 200) with a 32 by 24 icon gives top 176, bottom
                    // 224, left 68 and right 132.
                    var t = Convert.ToInt32(screenPoints[unitIndex].Y  - unit.CurrentIcon.Size.Value.Height);
                    var b = Convert.ToInt32(screenPoints[unitIndex].Y  + unit.CurrentIcon.Size.Value.Height);
                    var l = Convert.ToInt32(screenPoints[unitIndex].X  - unit.CurrentIcon.Size.Value.Width);
                    var r = Convert.ToInt32(screenPoints[unitIndex].X  + unit.CurrentIcon.Size.Value.Width);

                    // The geo area is a single point: both latitude bounds and both longitude
                    // bounds are the unit's location.
                    var geoCenterLatitude = locations[unitIndex].Latitude;
                    var geoCenterLatitude2 = locations[unitIndex].Latitude;
                    var geoCenterLongitude = locations[unitIndex].Longitude;
                    var geoCenterLongitude2 = locations[unitIndex].Longitude;

                    var screenArea = new QuadScreenArea(t, b, l, r);
                    var geoArea = new QuadGeoArea(geoCenterLatitude, geoCenterLatitude2, geoCenterLongitude, geoCenterLongitude2);
                    var quadItem = new QuadItem(screenArea, geoArea, unit);

                    newQuadItems.Add(quadItem);
                }
                catch (OverflowException)
                {
                    // Convert.ToInt32 throws OverflowException for values outside the int range,
                    // such as points far off screen; those units are left out of grouping.
                    continue;
                }
            }

            return newQuadItems.ToArray();
        }

        #endregion Grouping

        #region Properties

        /// <summary>
        ///     Drawing lock.
        /// </summary>
        private readonly object _drawLocker;

        /// <summary>
        ///     Current rendered layer drawing object.
        /// </summary>
        private LayerDrawObject _drawedLayer;

        /// <summary>
        ///     Units dictionary to store unit state and cache. Units are selected by key index
        /// </summary>
        private readonly Dictionary<int, UnitLayerItem> _units;

        ///<summary>
        ///     Lock that synchronizes load and drawing in <see cref="UnitsLayer"/>.
        /// </summary>
        private readonly object _updateLocker;

        /// <summary>
        ///     Groups for grouping.
        /// </summary>
        private GroupLayerItem[] _groups;

        /// <summary>
        ///     Selected grouppes units, that are gathered in groups.
        /// </summary>
        private UnitViewModel[] _grouppedUnits;

        /// <summary>
        ///     Map, on which UnitsLayer is showed.
        /// </summary>
        private IMap _map;

        /// <summary>
        ///     Drawer for this layer.
        /// </summary>
        private IUnitDrawer _drawer;

        /// <summary>
        ///     Visible layer states: true if layer should be shown and false if should be hidden.
        /// </summary>
        private bool _isVisible;
        #endregion Properties
    }
}
