/*
 * Abstract base for map views, where subclasses supply projection, view area, zoom, drawing and
 * settings. The base adds coordinate overloads, a batch projection that switches to linear
 * interpolation for large point sets, and bookkeeping for mouse and drawing capture. Each input
 * event keeps its own dictionary from handler to subscriber, and subclasses call the protected
 * Raise methods when their control reports input. While the mouse is captured, location events
 * reach only a handler registered by the capture owner, so capture state decides who sees clicks
 * and moves. Enter, leave, zoom and view-area listeners ignore capture, and property changes go
 * through a UI-thread helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;

namespace Scout.Plugins.Map.Client.Map
{
    public abstract class MapBase : IMap, INotifyPropertyChanged
    {
        /// <summary>
        /// Every object currently holding drawing capture; drawing stays captured until this list
        /// is empty, and subclasses can read it to see who holds it.
        /// </summary>
        protected readonly List<object> DrawingCaptureOwners;

        /// <summary>
        /// Guards the location-event dictionaries in AddHandler and RemoveHandler; the EventHandler
        /// dictionaries further down lock on themselves instead.
        /// </summary>
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Each dictionary below maps a handler to the object that subscribed it, and that value is
        /// what RaiseEvent compares with the mouse capture owner. This one backs the left-button-up
        /// add, remove and raise methods.
        /// </summary>
        private readonly Dictionary<EventHandler<LocationEventArgs>, object> _lbuListeners =
            new Dictionary
                <EventHandler<LocationEventArgs>, object>();

        private readonly Dictionary<EventHandler<LocationEventArgs>, object> _lbdListeners =
            new Dictionary
                <EventHandler<LocationEventArgs>, object>();

        private readonly Dictionary<EventHandler<LocationEventArgs>, object> _rbuListeners =
            new Dictionary
                <EventHandler<LocationEventArgs>, object>();

        private readonly Dictionary<EventHandler<LocationEventArgs>, object> _rbdListeners =
            new Dictionary
                <EventHandler<LocationEventArgs>, object>();

        private readonly Dictionary<EventHandler<LocationEventArgs>, object> _clickListeners =
            new Dictionary
                <EventHandler<LocationEventArgs>, object>();

        private readonly Dictionary<EventHandler<LocationEventArgs>, object> _doubleClickListeners =
            new Dictionary
                <EventHandler<LocationEventArgs>, object>();

        private readonly Dictionary<EventHandler<LocationEventArgs>, object> _moveListeners =
            new Dictionary
                <EventHandler<LocationEventArgs>, object>();

        /// <summary>
        /// The add methods for these EventHandler dictionaries call Dictionary.Add directly, so
        /// subscribing the same handler twice throws ArgumentException instead of replacing the
        /// subscriber as AddHandler does.
        /// </summary>
        private readonly Dictionary<EventHandler, object> _enterListeners = new Dictionary<EventHandler, object>();

        private readonly Dictionary<EventHandler, object> _leaveListeners = new Dictionary<EventHandler, object>();

        private readonly Dictionary<EventHandler, object> _zoomChangedListeners =
            new Dictionary<EventHandler, object>();

        private readonly Dictionary<EventHandler, object> _zoomChangingListeners =
            new Dictionary<EventHandler, object>();

        private readonly Dictionary<EventHandler, object> _viewAreaListeners =
            new Dictionary<EventHandler, object>();

        protected MapBase()
        {
            this.DrawingCaptureOwners = new List<object>();
        }

        /// <summary>
        /// Largest latitude span, in degrees, that CanUseApproximateCalculations accepts.
        /// </summary>
        private const double MaxLatitudeDelta = 0.315;

        //Max Longitude delta accepted for performing size recalculations
        private const double MaxLongitudeDelta0 = 0.315;
        private const double MaxLongitudeDelta1 = 0.462;
        private const double MaxLongitudeDelta2 = 0.879;

        /// <summary>
        /// Band edges in absolute degrees of latitude: below 47 the longitude limit is
        /// MaxLongitudeDelta0, from 47 up to below 69 it is MaxLongitudeDelta1, and from 69 on it
        /// is MaxLongitudeDelta2.
        /// </summary>
        private const double MaxLatitude1 = 47;
        private const double MaxLatitude2 = 69;


        public abstract Guid Id { get; }
        public abstract string Title { get; }
        public abstract GraphicSystemType GraphicSystemType { get; }
        public abstract FrameworkElement MapControl { get; }

        public abstract void SetViewArea(Area viewArea, bool needAdjustment = false);
        public abstract Area? GetViewArea();

        /// <summary>
        /// Returns a copy of the area in which edges that nearly coincide are pulled apart, so a
        /// single point or a line still yields an area with nonzero height and width; other edges
        /// pass through unchanged.
        /// </summary>
        public Area GetReactangleArea(Area area)
        {
            var north = area.NorthLatitude;
            var south = area.SouthLatitude;
            var west = area.WestLongitude;
            var east = area.EastLongitude;

            //Check for too small latitude value.
            if (Math.Abs(north - south) < 0.000001)
            {
                // Example: north = south = 50 gives north 49.999999, a span of 0.000001 degrees;
                // only the north edge moves.
                north = north - 0.000001;
            }

            //Check for too small longitude value.
            if (Math.Abs(west - east) < 0.000001)
            {
                // Likewise only the west edge moves, by 0.000001 degrees.
                west = west - 0.000001;
            }

            // Area takes its edges in north, west, south, east order.
            return new Area(north, west, south, east);
        }

        public abstract bool IsInVisibleArea(double latitude, double longitude);

        public bool IsInVisibleArea(Location location)
        {
            return IsInVisibleArea(location.Latitude,
                location.Longitude);
        }

        /// <summary>
        /// A null result means the point could not be projected; the batch methods below return
        /// null when a projection they rely on gives null.
        /// </summary>
        public abstract Point? ToScreenCoordinates(double latitude, double longitude);

        public Point? ToScreenCoordinates(Location location)
        {
            return ToScreenCoordinates(location.Latitude,
                location.Longitude);
        }

        public abstract Location? ToGeoCoordinates(double x, double y);

        public Location? ToGeoCoordinates(Point screenPoint)
        {
            return ToGeoCoordinates(screenPoint.X, screenPoint.Y);
        }

        /// <summary>
        /// Picks the longitude span limit from the edge nearest the equator, using absolute
        /// latitude so both hemispheres share the same bands. Example: north 49.9 and south 49.7
        /// give 49.7, which is not below 47 but is below 69, so the limit is 0.462.
        /// </summary>
        private static double GetMaxLongitudeDelta(double latitude1, double latitude2)
        {
            var latitude = Math.Min(Math.Abs(latitude1), Math.Abs(latitude2));

            if (latitude < MaxLatitude1)
            {
                return MaxLongitudeDelta0;
            }

            return latitude < MaxLatitude2 ? MaxLongitudeDelta1 : MaxLongitudeDelta2;
        }

        /// <summary>
        /// Returns true only when the area is small enough and has positive spans. Example:
        /// latitude 49.7 to 49.9 and longitude 10.0 to 10.4 give spans 0.2 ≤ 0.315 and 0.4 ≤ 0.462,
        /// so true; widening longitude to 10.5 gives 0.5 and false. Virtual, so a subclass can
        /// change the rule.
        /// </summary>
        public virtual bool CanUseApproximateCalculations(Area area)
        {
            if (Math.Abs(area.NorthLatitude - area.SouthLatitude) > MaxLatitudeDelta
                || Math.Abs(area.EastLongitude - area.WestLongitude) >
                GetMaxLongitudeDelta(area.NorthLatitude, area.SouthLatitude))
            {
                return false;
            }

            // Rejects zero or negative spans, since ToScreenCoordinatesBatch divides by them; the
            // Math.Abs checks above let an inverted area through, this one does not.
            if (area.NorthLatitude - area.SouthLatitude < 0.000000000000001 ||
                area.EastLongitude - area.WestLongitude < 0.000000000000001)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Batch of ToScreenCoordinates
        /// </summary>
        /// <param name="locations"></param>
        /// <param name="useApproximationIfPossible">Use approximation if possible all coordinates are in some area and Count of coordinates are too high. With approximation result can be only the same for a moment - some new location will be changed after time.</param>
        public Point[] ToScreenCoordinatesBatch(IList<Location> locations, bool useApproximationIfPossible = false)
        {
            // Null and empty input both give an empty array, not null.
            if (locations == null)
            {
                return new Point[0];
            }
            if (locations.Count == 0)
            {
                return new Point[0];
            }
            try
            {
                // Above 100,000 points the approximation is tried even if the caller did not ask
                // for it.
                if (locations.Count > 100000)
                {
                    useApproximationIfPossible = true;
                }
                if (useApproximationIfPossible)
                {
                    //Creating area with all locations
                    var area = Area.GetOuterArea(locations);
                    // No enclosing area means falling back to projecting each point. Below
                    // 1,000,000 points the area must also pass CanUseApproximateCalculations; from
                    // 1,000,000 points on, interpolation is used whatever the area's size.
                    if (area == null)
                    {
                        return ToScreenCoordiantesSimple(locations);
                    }
                    //Check surroundings for Area
                    if (locations.Count < 1000000 && !CanUseApproximateCalculations(area.Value))
                    {
                        return ToScreenCoordiantesSimple(locations);
                    }

                    // Projects only the area's north-west and south-east corners, and every other
                    // point is interpolated between them, so the span limits in
                    // CanUseApproximateCalculations bound the region over which this linear
                    // mapping is applied.
                    var leftTopPoint = ToScreenCoordinates(area.Value.NorthLatitude,
                        area.Value.WestLongitude);
                    // A corner that cannot be projected makes the whole batch null, unlike the
                    // empty array returned for empty input or on exceptions.
                    if (leftTopPoint == null)
                    {
                        return null;
                    }
                    var rightBottomPoint = ToScreenCoordinates(area.Value.SouthLatitude,
                        area.Value.EastLongitude);
                    if (rightBottomPoint == null)
                    {
                        return null;
                    }

                    var width = Math.Abs(leftTopPoint.Value.X - rightBottomPoint.Value.X);
                    var height = Math.Abs(leftTopPoint.Value.Y - rightBottomPoint.Value.Y);
                    // A zero pixel width or height leaves no scale to interpolate with, so each
                    // point is projected instead.
                    if (width <= 0 || height <= 0)
                    {
                        return ToScreenCoordiantesSimple(locations);
                    }
                    // Pixels per degree. Example: corners at (100, 200) and (500, 400) over
                    // longitude 10.0 to 10.4 and latitude 50.0 to 50.2 give width 400, height 200,
                    // kx = 1000 and ky = 1000.
                    var kx = width / (area.Value.EastLongitude - area.Value.WestLongitude);
                    var ky = height / (area.Value.NorthLatitude - area.Value.SouthLatitude);

                    // The Select is evaluated by ToArray inside the try block, so an exception
                    // while mapping any point is still caught below.
                    return locations.Select(location =>
                    {
                        // X grows with longitude from the west edge: with the example above,
                        // longitude 10.2 gives 100 + (10.2 − 10.0) × 1000 = 300.
                        var scaledLon = location.Longitude * kx;
                        var scaledLonSouthWest = area.Value.WestLongitude * kx;
                        var scaledLonDelta = scaledLon - scaledLonSouthWest;

                        // Latitude is measured up from the south edge and subtracted from the
                        // bottom pixel row, since screen Y grows downward: latitude 50.1 gives 200
                        // + 200 − (50.1 − 50.0) × 1000 = 300.
                        var scaledLat = location.Latitude * ky;
                        var scaledLatSouthWest = area.Value.SouthLatitude * ky;
                        var scaledLatDelta = scaledLat - scaledLatSouthWest;

                        return new Point(leftTopPoint.Value.X + scaledLonDelta,
                                         (leftTopPoint.Value.Y + height) - scaledLatDelta);
                    }).ToArray();
                }
                else
                {
                    return ToScreenCoordiantesSimple(locations);
                }
            }
            catch (Exception exception)
            {
                // Exceptions go to the shared ExceptionPolicy handler, and the caller gets an
                // empty array rather than an exception.
                ExceptionPolicy.Instance.HandleException(exception);
                return new Point[0];
            }
        }

        /// <summary>
        ///     Not very fast implementation
        /// </summary>
        private Point[] ToScreenCoordiantesSimple(IEnumerable<Location> locations)
        {
            // Projects each location with its own call; this is the fallback for every case the
            // approximation rejects.
            if (locations == null)
            {
                return null;
            }
            var list = new List<Point>();
            foreach (var location in locations)
            {
                var point = ToScreenCoordinates(location);
                // One unprojectable location discards the points already gathered and makes the
                // whole result null.
                if (point == null)
                {
                    return null;
                }
                list.Add(point.Value);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Default origin is (0, 0); subclasses can override it.
        /// </summary>
        public virtual Point GetOriginByRootElement()
        {
            return new Point();
        }

        public abstract void ShowAllMap();

        public abstract void Draw();

        public abstract void SavePicture(string filename, PictureFormats format);

        public void SetMapCenter(Location location)
        {
            SetMapCenter(location.Latitude, location.Longitude);
        }

        public abstract void SetMapCenter(double latitude, double longitude);

        public abstract void Plug();
        public abstract void UnPlug();

        public event EventHandler Loaded;

        /// <summary>
        ///     We need this overload of RaiseLoadedEvent for "lambda closure" and ReSharper warning.
        /// </summary>
        protected void RaiseLoadedEvent(object sender, EventArgs e)
        {
            // Discards sender and e and raises Loaded with this map as sender and EventArgs.Empty
            // as data.
            this.RaiseLoadedEvent();
        }

        protected void RaiseLoadedEvent()
        {
            if (this.Loaded != null)
            {
                this.Loaded(this, EventArgs.Empty);
            }
        }

        public event EventHandler Unloaded;

        protected void RaiseUnloadedEvent()
        {
            if (Unloaded != null)
            {
                // Unlike Loaded, handlers receive null event data, not EventArgs.Empty.
                Unloaded(this, null);
            }
        }

        /// <summary>
        /// Set only by CaptureMouse and ReleaseMouseCapture; RaiseEvent reads both to route
        /// location events to the owner.
        /// </summary>
        protected bool IsMouseCaptured { get; private set; }
        public object MouseCaptureOwner { get; private set; }

        /// <summary>
        /// Grants capture when it is free or already held by the same owner, compared by reference;
        /// a repeat call by the owner runs OnMouseCapture again with the new cursor. Fails when
        /// another owner holds capture or MapControl is null.
        /// </summary>
        public bool CaptureMouse(object mouseCaptureOwner, ScoutCursor cursor)
        {
            if (this.IsMouseCaptured && mouseCaptureOwner != MouseCaptureOwner)
            {
                //Mouse already captured by some other caller
                return false;
            }
            if (this.MapControl == null)
            {
                return false;
            }
            // Owner and flag are set before OnMouseCapture, so the hook already sees the new
            // owner.
            this.MouseCaptureOwner = mouseCaptureOwner;
            this.IsMouseCaptured = true;
            OnMouseCapture(cursor);
            return IsMouseCaptured;
        }

        /// <summary>
        /// Only the current owner, compared by reference, can release; any other caller, or a call
        /// while nothing is captured, returns false and changes nothing.
        /// </summary>
        public bool ReleaseMouseCapture(object mouseCaptureOwner)
        {
            if (!this.IsMouseCaptured)
            {
                return false;
            }
            if (mouseCaptureOwner != MouseCaptureOwner)
            {
                return false;
            }
            // The flag is cleared before OnMouseCaptureRelease but the owner only after it, so the
            // hook can still read MouseCaptureOwner while IsMouseCaptured is false.
            this.IsMouseCaptured = false;
            OnMouseCaptureRelease();
            this.MouseCaptureOwner = null;
            return !IsMouseCaptured;
        }

        /// <summary>
        /// True while at least one owner is in DrawingCaptureOwners; set by CaptureDrawing and
        /// cleared only when the last owner releases.
        /// </summary>
        protected bool IsDrawingCaptured { get; private set; }


        /// <summary>
        /// Unlike mouse capture, several owners can hold drawing capture at once. An owner already
        /// in the list gets true without OnDrawingCapture running again, and a null MapControl
        /// makes the call fail before the list is touched.
        /// </summary>
        public bool CaptureDrawing(object drawingCaptureOwner)
        {
            if (this.MapControl == null)
            {
                return false;
            }
            if (DrawingCaptureOwners.Contains(drawingCaptureOwner))
            {
                return true;
            }

            // OnDrawingCapture runs for every new owner, not only the first.
            DrawingCaptureOwners.Add(drawingCaptureOwner);
            IsDrawingCaptured = true;
            OnDrawingCapture();
            return IsDrawingCaptured;
        }

        public bool ReleaseDrawingCapture(object drawingCaptureOwner)
        {
            if (!this.IsDrawingCaptured)
            {
                return false;
            }
            // Releasing an owner that never captured returns false and skips the hook.
            if (!DrawingCaptureOwners.Contains(drawingCaptureOwner))
            {
                return false;
            }
            DrawingCaptureOwners.Remove(drawingCaptureOwner);
            // Example: with owners A and B, releasing A keeps the flag set and returns false;
            // releasing B then clears it and returns true.
            if (DrawingCaptureOwners.Count == 0)
            {
                this.IsDrawingCaptured = false;
            }
            // The hook runs on every successful release, even when other owners still hold
            // capture; subclasses can check IsDrawingCaptured or DrawingCaptureOwners to tell the
            // cases apart.
            OnDrawingCaptureRelease();
            return !IsDrawingCaptured;
        }

        #region MouseEvents Logic

        /// <summary>
        /// Registering a handler that is already present replaces its subscriber instead of
        /// throwing, so the latest subscriber is what capture routing sees. A null handler is
        /// ignored.
        /// </summary>
        private void AddHandler(object subscriber,
                                EventHandler<LocationEventArgs> handler,
                                Dictionary
                                    <EventHandler<LocationEventArgs>, object> handlersDictionary)
        {
            if (handler == null)
            {
                return;
            }
            lock (_syncRoot)
            {
                if (handlersDictionary.ContainsKey(handler))
                {
                    //Remove handler to refresh subscriber
                    handlersDictionary.Remove(handler);
                }
                handlersDictionary.Add(handler, subscriber);
            }
        }

        private void RemoveHandler(EventHandler<LocationEventArgs> handler,
                                   Dictionary
                                       <EventHandler<LocationEventArgs>, object> handlersDictionary)
        {
            if (handler == null)
            {
                return;
            }
            lock (_syncRoot)
            {
                if (handlersDictionary.ContainsKey(handler))
                {
                    handlersDictionary.Remove(handler);
                }
            }
        }

        /// <summary>
        /// Wraps the geographic location and the screen point's X and Y into LocationEventArgs;
        /// location may be null.
        /// </summary>
        private void RaiseEvent(Location? location,
                                Point screenPoint,
                                Dictionary
                                    <EventHandler<LocationEventArgs>, object> handlersDictionary)
        {
            RaiseEvent(new LocationEventArgs(location, screenPoint.X, screenPoint.Y), handlersDictionary);
        }

        /// <summary>
        /// With the mouse captured, only one handler whose subscriber is the capture owner is
        /// invoked, and if the owner subscribed none in this dictionary the event reaches no one.
        /// Without capture, every handler is invoked.
        /// </summary>
        private void RaiseEvent<T>(T e, Dictionary<EventHandler<T>, object> handlersDictionary) where T : EventArgs
        {
            object owner = null;
            if (this.IsMouseCaptured)
            {
                owner = MouseCaptureOwner;
            }
            if (owner != null)
            {
                //Special owner
                var ownerHandler = handlersDictionary.FirstOrDefault(l => l.Value == owner);
                // A default KeyValuePair has a null key, which is how a missing owner handler
                // shows up here.
                if (ownerHandler.Key != null)
                {
                    ownerHandler.Key(this, e);
                    return;
                }
            }
            else
            {
                // ToList snapshots the handlers, so a handler that adds or removes handlers during
                // dispatch does not break the loop; such changes take effect on the next raise.
                handlersDictionary.Keys.ToList()
                    .ForEach(handler => handler(this, e));
            }
        }

        /// <summary>
        /// Each public add/remove pair below forwards to AddHandler or RemoveHandler with its own
        /// dictionary, and the protected Raise pair builds or passes LocationEventArgs into
        /// RaiseEvent.
        /// </summary>
        public void AddHandlerMouseLeftButtonUp(object subscriber, EventHandler<LocationEventArgs> handler)
        {
            AddHandler(subscriber, handler, this._lbuListeners);
        }

        public void RemoveHandlerMouseLeftButtonUp(EventHandler<LocationEventArgs> handler)
        {
            RemoveHandler(handler, this._lbuListeners);
        }

        protected void RaiseMouseLeftButtonUp(Location? location, Point screenPoint)
        {
            RaiseEvent(location, screenPoint, this._lbuListeners);
        }

        protected void RaiseMouseLeftButtonUp(LocationEventArgs e)
        {
            RaiseEvent(e, this._lbuListeners);
        }

        public void AddHandlerMouseLeftButtonDown(object subscriber, EventHandler<LocationEventArgs> handler)
        {
            this.AddHandler(subscriber, handler, this._lbdListeners);
        }

        public void RemoveHandlerMouseLeftButtonDown(EventHandler<LocationEventArgs> handler)
        {
            RemoveHandler(handler, this._lbdListeners);
        }

        protected void RaiseMouseLeftButtonDown(Location? location, Point screenPoint)
        {
            RaiseEvent(location, screenPoint, this._lbdListeners);
        }

        protected void RaiseMouseLeftButtonDown(LocationEventArgs e)
        {
            RaiseEvent(e, this._lbdListeners);
        }

        public void AddHandlerMouseRightButtonUp(object subscriber, EventHandler<LocationEventArgs> handler)
        {
            AddHandler(subscriber, handler, this._rbuListeners);
        }

        public void RemoveHandlerMouseRightButtonUp(EventHandler<LocationEventArgs> handler)
        {
            RemoveHandler(handler, this._rbuListeners);
        }

        protected void RaiseMouseRightButtonUp(Location? location, Point screenPoint)
        {
            RaiseEvent(location, screenPoint, this._rbuListeners);
        }

        protected void RaiseMouseRightButtonUp(LocationEventArgs e)
        {
            RaiseEvent(e, this._rbuListeners);
        }

        public void AddHandlerMouseRightButtonDown(object subscriber, EventHandler<LocationEventArgs> handler)
        {
            AddHandler(subscriber, handler, this._rbdListeners);
        }

        public void RemoveHandlerMouseRightButtonDown(EventHandler<LocationEventArgs> handler)
        {
            RemoveHandler(handler, this._rbdListeners);
        }

        protected void RaiseMouseRightButtonDown(Location? location, Point screenPoint)
        {
            RaiseEvent(location, screenPoint, this._rbdListeners);
        }

        protected void RaiseMouseRightButtonDown(LocationEventArgs e)
        {
            RaiseEvent(e, this._rbdListeners);
        }

        public void AddHandlerMouseClick(object subscriber, EventHandler<LocationEventArgs> handler)
        {
            AddHandler(subscriber, handler, this._clickListeners);
        }

        public void RemoveHandlerMouseClick(EventHandler<LocationEventArgs> handler)
        {
            RemoveHandler(handler, this._clickListeners);
        }

        protected void RaiseMouseClick(Location? location, Point screenPoint)
        {
            RaiseEvent(location, screenPoint, this._clickListeners);
        }

        protected void RaiseMouseClick(LocationEventArgs e)
        {
            RaiseEvent(e, this._clickListeners);
        }

        public void AddHandlerMouseDoubleClick(object subscriber, EventHandler<LocationEventArgs> handler)
        {
            AddHandler(subscriber, handler, this._doubleClickListeners);
        }

        public void RemoveHandlerMouseDoubleClick(EventHandler<LocationEventArgs> handler)
        {
            RemoveHandler(handler, this._doubleClickListeners);
        }

        protected void RaiseMouseDoubleClick(Location? location, Point screenPoint)
        {
            RaiseEvent(location, screenPoint, this._doubleClickListeners);
        }

        protected void RaiseMouseDoubleClick(LocationEventArgs e)
        {
            RaiseEvent(e, this._doubleClickListeners);
        }

        /// <summary>
        ///     Pure event subscription
        /// </summary>
        public event EventHandler<LocationEventArgs> CursorLocationChanged;

        public void AddHandlerMouseMove(object subscriber, EventHandler<LocationEventArgs> handler)
        {
            AddHandler(subscriber, handler, this._moveListeners);
        }

        public void RemoveHandlerMouseMove(EventHandler<LocationEventArgs> handler)
        {
            RemoveHandler(handler, this._moveListeners);
        }

        protected void RaiseMouseMove(Location? location, Point screenPoint)
        {
            RaiseMouseMove(new LocationEventArgs(location, screenPoint.X, screenPoint.Y));
        }

        /// <summary>
        /// CursorLocationChanged fires first, for every subscriber and regardless of mouse capture;
        /// the dictionary handlers then go through capture routing in RaiseEvent.
        /// </summary>
        protected void RaiseMouseMove(LocationEventArgs e)
        {
            if (this.CursorLocationChanged != null)
            {
                this.CursorLocationChanged(this, e);
            }

            RaiseEvent(e, this._moveListeners);
        }

        /// <summary>
        /// Enter, leave, zoom and view-area listeners are keyed the same way, but their raise
        /// methods call every handler regardless of mouse capture.
        /// </summary>
        public void AddHandlerMouseEnter(object subscriber, EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            // Locks on this dictionary itself, not _syncRoot, as the other EventHandler add and
            // remove methods do.
            lock (this._enterListeners)
            {
                this._enterListeners.Add(handler, subscriber);
            }
        }

        public void RemoveHandlerMouseEnter(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._enterListeners)
            {
                if (this._enterListeners.ContainsKey(handler))
                {
                    this._enterListeners.Remove(handler);
                }
            }
        }

        /// <summary>
        /// Sender is this map and the data is EventArgs.Empty; the handler list is snapshotted
        /// first.
        /// </summary>
        protected void RaiseMouseEnter()
        {
            this._enterListeners.Keys.ToList()
                .ForEach(handler => handler(this, EventArgs.Empty));
        }

        public void AddHandlerMouseLeave(object subscriber, EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._leaveListeners)
            {
                this._leaveListeners.Add(handler, subscriber);
            }
        }

        public void RemoveHandlerMouseLeave(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._leaveListeners)
            {
                if (this._leaveListeners.ContainsKey(handler))
                {
                    this._leaveListeners.Remove(handler);
                }
            }
        }

        protected void RaiseMouseLeave()
        {
            this._leaveListeners.Keys.ToList()
                .ForEach(handler => handler(this, EventArgs.Empty));
        }

        public void AddHandlerZoomChanged(object subscriber, EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._zoomChangedListeners)
            {
                this._zoomChangedListeners.Add(handler, subscriber);
            }
        }

        public void RemoveHandlerZoomChanged(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._zoomChangedListeners)
            {
                if (this._zoomChangedListeners.ContainsKey(handler))
                {
                    this._zoomChangedListeners.Remove(handler);
                }
            }
        }

        /// <summary>
        ///     We need this overload of RaiseZoomChanged for "lambda closure" and ReSharper warning.
        /// </summary>
        protected void RaiseZoomChanged(object sender, EventArgs e)
        {
            this.RaiseZoomChanged();
        }

        /// <summary>
        /// Zoom listeners get this map as sender and EventArgs.Empty, whatever sender the
        /// forwarding overload above received.
        /// </summary>
        protected void RaiseZoomChanged()
        {
            this._zoomChangedListeners.Keys.ToList()
                .ForEach(handler => handler(this, EventArgs.Empty));
        }

        public void AddHandlerZoomChanging(object subscriber, EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._zoomChangingListeners)
            {
                this._zoomChangingListeners.Add(handler, subscriber);
            }
        }

        public void RemoveHandlerZoomChanging(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._zoomChangingListeners)
            {
                if (this._zoomChangingListeners.ContainsKey(handler))
                {
                    this._zoomChangingListeners.Remove(handler);
                }
            }
        }

        /// <summary>
        ///     We need this overload of RaiseZoomChanging for "lambda closure" and ReSharper warning.
        /// </summary>
        protected void RaiseZoomChanging(object sender, EventArgs e)
        {
            this.RaiseZoomChanging();
        }

        protected void RaiseZoomChanging()
        {
            this._zoomChangingListeners.Keys.ToList()
                .ForEach(handler => handler(this, EventArgs.Empty));
        }

        public void AddHandlerViewAreaChanged(object subscriber, EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._viewAreaListeners)
            {
                this._viewAreaListeners.Add(handler, subscriber);
            }
        }

        public void RemoveHandlerViewAreaChanged(EventHandler handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (this._viewAreaListeners)
            {
                if (this._viewAreaListeners.ContainsKey(handler))
                {
                    this._viewAreaListeners.Remove(handler);
                }
            }
        }

        /// <summary>
        /// Unlike the other raise methods, this passes the given sender and event data through
        /// unchanged, so it can be attached directly as an EventHandler and subscribers see the
        /// original source.
        /// </summary>
        protected void RaiseViewAreaChanged(object sender, EventArgs e)
        {
            this._viewAreaListeners.Keys.ToList()
                .ForEach(handler => handler(sender, e));
        }

        #endregion MouseEvents Logic

        #region Event Methods

        /// <summary>
        /// Capture hooks, empty by default, for subclasses to react to capture changes, for example
        /// by applying the cursor passed to OnMouseCapture. Each is called after the capture flag
        /// has been updated.
        /// </summary>
        protected virtual void OnMouseCapture(ScoutCursor cursor)
        {
        }

        protected virtual void OnMouseCaptureRelease()
        {
        }

        protected virtual void OnDrawingCapture()
        {
        }

        protected virtual void OnDrawingCaptureRelease()
        {
        }

        /// <summary>
        /// Posts the notification through ThreadExtensions.BeginInvokeInUiThread; the
        /// PropertyChanged field is read inside the delegate, so the subscribers present when it
        /// runs are the ones notified.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            });
        }

        #endregion Event Methods
        public abstract void ZoomIn();
        public abstract void ZoomOut();

        public abstract IMapItem SelectedMapItem { get; set; }
        
        public abstract System.Collections.ObjectModel.ObservableCollection<IMapItem> AvailableMapItems { get; set; }

        public abstract void SetSetting(Settings.IMapSetting setting);
        public abstract Settings.IMapSetting GetSetting();

        public abstract bool IsAvailable();

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Raised only through RaisePropertyChanged, which routes it through the UI-thread helper.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        public abstract void SetRotation(double degrees);
    }
}
