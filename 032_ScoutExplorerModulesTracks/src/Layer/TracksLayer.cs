/*
 * Draws tracks on a map through a drawer chosen by the map's graphic system, and animates a copy
 * of a track's unit along it through an animated unit sub-layer. Each track maps to its draw
 * object, and a second dictionary maps it to the draw options instance it is subscribed to, so
 * option events can be traced back to their track. ChangeMap moves the map event handlers to the
 * new map, builds a drawer for it and redraws every known track. A track whose area misses the
 * view is held back and retried once a second on the UI thread. Zoom events redraw tracks, and
 * view area changes refresh them only when the area really differs.
 */
namespace Scout.Explorer.Modules.Tracks.Layer
{
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Scout.Explorer.Modules.Tracks.Layer.Data;
using Scout.Explorer.Modules.Units.Layer;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client.Animation;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;
using Scout.Plugins.Map.Client.Map.Wpf;

#endregion

/// <summary>
///   Defines the TracksLayer type.
/// </summary>
public class TracksLayer : ILayer
{
#region Fields

/// <summary>
/// Null until ChangeMap supplies a map, and again after ChangeMap is called with null.
/// </summary>
private IMap _map;
/// <summary>
/// Null when there is no map or when the map's graphic system is neither WPF nor GDI.
/// </summary>
private ITrackDrawer _drawer;
/// <summary>
/// Last view area seen, so ChangeViewArea can skip refreshes when the area has not changed; the
/// zoom handlers and ClearLayer also reset it.
/// </summary>
private Area? _currentArea;

/// <summary>
/// A value is null when the track was added while no drawer existed; DrawLayer rebuilds every entry
/// once a drawer is present.
/// </summary>
private readonly Dictionary<TrackViewModel, TrackDrawObject> _tracks = new Dictionary<TrackViewModel, TrackDrawObject>();
/// <summary>
/// Reverse lookup for OnTrackDrawOptionsPropertyChanged, which receives only the options object as
/// sender.
/// </summary>
private readonly Dictionary<TrackViewModel, TrackDrawOptions> _tracksDrawOptions = new Dictionary<TrackViewModel, TrackDrawOptions>();

private readonly AnimatedUnitLayer _unitSubLayer;
private MapObjectAnimation _animation;
/// <summary>
/// StopAnimation compares this track's RequestId with the one passed in to decide whether to clear
/// the animation.
/// </summary>
private TrackViewModel _animatedTrack;

/// <summary>
/// Tracks waiting for the view to reach them; taking a track out of this set cancels its pending
/// retry in AddTrack.
/// </summary>
private readonly HashSet<TrackViewModel> _deferredTracks = new HashSet<TrackViewModel>();

#endregion

/// <summary>
///   Initializes a new instance of the <see cref="TracksLayer" /> class.
/// </summary>
public TracksLayer()
{
    _drawer = null;
    _unitSubLayer = new AnimatedUnitLayer();
    // Position updates from the sub-layer are raised again as TrackAnimationPositionChanged,
    // tagged with the animated track.
    _unitSubLayer.AnimationPositionChanged += OnUnitAnimationPositionChanged;
}

#region ILayer Members

/// <summary>
///   Gets Z-index of layer. More bottom layer has greater Z-index.
/// </summary>
public int ZIndex
{
    // Fixed value; a larger Z-index places the layer lower.
    get { return 2; }
}

/// <summary>
///   Creates a new instance of drawer.
/// </summary>
/// <param name="map">Map.</param>
/// <returns>
///   Created drawer.
/// </returns>
private ITrackDrawer CreateDrawer(IMap map)
{
    // Any graphic system other than WPF or GDI gives a null drawer, so tracks are still recorded
    // but nothing is drawn.
    switch (map.GraphicSystemType)
    {
        case GraphicSystemType.Wpf:
        {
            var wpfMap = (IWpfMap)map;
            return new WpfTrackDrawer(wpfMap, this);
        }
        case GraphicSystemType.Gdi:
        {
            var gdiMap = (IGdiMap)map;
            return new GdiTrackDrawer(gdiMap, this);
        }
    }

    return null;
}

/// <summary>
///   Change map to another.
/// </summary>
/// <param name="oldMap">Old map.</param>
/// <param name="newMap">New map.</param>
public void ChangeMap(IMap oldMap, IMap newMap)
{
    // Handlers are removed and drawings cleared while _map still holds the old map, because
    // ClearLayer reads the view area from _map.
    if (_map != null)
    {
        _map.RemoveHandlerZoomChanging(OnMapZoomChanging);
        _map.RemoveHandlerZoomChanged(OnMapZoomChanged);
        _map.RemoveHandlerViewAreaChanged(OnMapViewAreaChanged);

        ClearLayer();
    }

    _map = newMap;

    _unitSubLayer.ChangeMap(oldMap, newMap);

    if (_map != null)
    {
        // Create the drawer before DrawLayer, which returns at once when no drawer is present.
        _drawer = CreateDrawer(_map);

        _map.AddHandlerZoomChanging(this, OnMapZoomChanging);
        _map.AddHandlerZoomChanged(this, OnMapZoomChanged);
        _map.AddHandlerViewAreaChanged(this, OnMapViewAreaChanged);

        DrawLayer();
    }
    else
    {
        _drawer = null;
    }
}

/// <summary>
///   Map ZoomChanged event handler.
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="e">Arguments.</param>
private void OnMapZoomChanged(object sender, EventArgs e)
{
    ChangeZoom();
}

/// <summary>
///   Map ZoomChanging event handler.
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="e">Arguments.</param>
private void OnMapZoomChanging(object sender, EventArgs e)
{
    PrepareChangeZoom();
}

/// <summary>
///   Map ViewAreaChanged event handler.
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="e">Arguments.</param>
private void OnMapViewAreaChanged(object sender, EventArgs e)
{
    ChangeViewArea();
}

/// <summary>
///   Draw layer.
/// </summary>
private void DrawLayer()
{
    if (_drawer == null)
    {
        return;
    }

    ClearLayer();

    // Snapshot first, because AddTrack writes to _tracks; tracks outside the view are deferred and
    // so drop out of _tracks until their retry.
    KeyValuePair<TrackViewModel, TrackDrawObject>[] tracks = _tracks.ToArray();
    _tracks.Clear();

    foreach (KeyValuePair<TrackViewModel, TrackDrawObject> track in tracks)
    {
        // Unsubscribe before AddTrack subscribes again and stores the options anew.
        track.Key.PropertyChanged -= OnTrackPropertyChanged;
        track.Key.DrawOptions.PropertyChanged -= OnTrackDrawOptionsPropertyChanged;
        _tracksDrawOptions.Remove(track.Key);
        AddTrack(track.Key);
    }
}

/// <summary>
///   Change map view area.
/// </summary>
private void ChangeViewArea()
{
    IMap map = _map;
    if (map == null)
    {
        return;
    }

    Area? viewArea = map.GetViewArea();
    if (!viewArea.HasValue)
    {
        return;
    }

    // Nullable Equals compares the area values, so an unchanged area returns here without touching
    // the drawer.
    if (viewArea.Equals(_currentArea))
    {
        return;
    }

    _currentArea = viewArea;

    ITrackDrawer drawer = _drawer;
    if (drawer == null)
    {
        return;
    }

    var tracks = _tracks.ToArray();
    foreach (var track in tracks)
    {
        // RefreshTrack keeps the existing draw objects rather than building new ones.
        drawer.RefreshTrack(track.Key, track.Value);
    }
}

/// <summary>
///   Change layer zoom when map zoom changed.
/// </summary>
private void ChangeZoom()
{
    IMap map = _map;
    if (map == null)
    {
        return;
    }

    // After a zoom each track is redrawn with its lines kept (redrawLines false).
    _currentArea = map.GetViewArea();

    var tracks = _tracks.ToArray();
    foreach (var track in tracks)
    {
        RedrawTrack(track.Key, false);
    }
}

/// <summary>
///   Prepare change layer zoom.
/// </summary>
private void PrepareChangeZoom()
{
    if (_map == null)
    {
        return;
    }

    _currentArea = _map.GetViewArea();

    var tracks = _tracks.ToArray();
    foreach (var track in tracks)
    {
        // ZoomChanging comes before ZoomChanged, so each draw object is prepared here ahead of the
        // redraw in ChangeZoom.
        TrackDrawHelper.RedrawTrackPreparing(_drawer, track.Key, track.Value);
    }
}

/// <summary>
///   Clear layer.
/// </summary>
private void ClearLayer()
{
    ITrackDrawer drawer = _drawer;
    if (drawer == null)
    {
        return;
    }

    // ClearLayer removes only drawings and leaves _tracks filled; DrawLayer and Clear empty it
    // themselves, and ChangeMap keeps it so the tracks can be drawn again on the new map.
    _currentArea = _map.GetViewArea();

    var tracks = _tracks.ToArray();
    foreach (var track in tracks)
    {
        // Only acts on the currently animated track; see StopAnimation.
        StopAnimation(track.Key);
        TrackDrawHelper.RemoveTrack(drawer, track.Value);
    }
}

/// <summary>
///   Redraw track.
/// </summary>
/// <param name="track">Track.</param>
/// <param name="redrawLines">Redraw lines.</param>
private void RedrawTrack(TrackViewModel track, bool redrawLines)
{
    // True (points changed) removes the draw object and draws a new one; false lets the helper
    // redraw and store whatever object it returns. In both branches the track must already be in
    // _tracks, since the indexer throws otherwise.
    if (redrawLines)
    {
        TrackDrawObject drawObject = _tracks[track];
        
        TrackDrawHelper.RemoveTrack(_drawer, drawObject);
        _tracks[track] = TrackDrawHelper.DrawTrack(_drawer, track);
    }
    else
    {
        _tracks[track] = TrackDrawHelper.RedrawTrack(_drawer, track, _tracks[track]);
    }
}

/// <summary>
///   Track PropertyChanged event handler.
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="e">Arguments.</param>
[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
private void OnTrackPropertyChanged(object sender, PropertyChangedEventArgs e)
{
    var track = sender as TrackViewModel;
    if (track == null)
    {
        return;
    }

    // A change to Points needs new geometry; any other property only needs the drawer's bindings
    // refreshed.
    if (e.PropertyName == "Points")
    {
        RedrawTrack(track, true);
    }
    else
    {
        var drawer = _drawer;
        if (drawer != null)
        {
            drawer.UpdateBinding();
        }
    }
}

/// <summary>
///   Track DrawOptions PropertyChanged event handler.
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="e">Arguments.</param>
[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
private void OnTrackDrawOptionsPropertyChanged(object sender, PropertyChangedEventArgs e)
{
    var drawOptions = sender as TrackDrawOptions;
    if (drawOptions == null)
    {
        return;
    }

    // Finds the track whose stored options match the sender; with no match the default pair has a
    // null key and the event is ignored.
    var track = _tracksDrawOptions.FirstOrDefault(t => t.Value == drawOptions).Key;
    if (track == null)
    {
        return;
    }

    switch (e.PropertyName)
    {
        // The Back* options change the shape of the drawn lines, so the track is redrawn with its
        // lines kept.
        case "BackPath":
        case "BackWidth":
        case "BackDash":
        case "BackOffset":
        case "BackLineCap":
            RedrawTrack(track, false);
            break;
        default:
            var drawer = _drawer;
            if (drawer != null)
            {
                drawer.UpdateBinding();
            }

            break;
    }
}

#region Track animation

/// <summary>
///   Occurs when track animation changes.
/// </summary>
public event EventHandler<TrackAnimationEventArgs> TrackAnimationPositionChanged;

/// <summary>
///   Unit animation position changed event handler.
/// </summary>
/// <param name="sender">Sender.</param>
/// <param name="e">Arguments.</param>
private void OnUnitAnimationPositionChanged(object sender, UnitAnimationEventArgs e)
{
    if (e == null)
    {
        return;
    }

    // Copy the handler to a local so it cannot change between the null check and the call.
    var handler = TrackAnimationPositionChanged;
    if (handler != null)
    {
        handler(this, new TrackAnimationEventArgs
        {
            Track = _animatedTrack,
            AnimationPosition = e.AnimationPosition
        });
    }
}

/// <summary>
///   Starting track animation.
/// </summary>
/// <param name="track">Track.</param>
/// <param name="animation">Animation.</param>
public void StartAnimation(TrackViewModel track, MapObjectAnimation animation)
{
    if (track == null)
    {
        return;
    }

    var unit = track.Unit;
    if (unit == null)
    {
        return;
    }

    // Stops a running animation that has the same RequestId, then clears the sub-layer in every
    // case so no other animated unit stays on screen.
    StopAnimation(track);
    _unitSubLayer.Clear();

    var trackPoints = track.Points;
    if (trackPoints == null)
    {
        return;
    }

    // The first non-null point gives the start location; with no such point the animated unit has
    // a null Location.
    var point = trackPoints.FirstOrDefault(p => p != null);
    // The location and visibility are set on a new view model built from the unit, not on the
    // track's own unit.
    unit = new UnitViewModel(unit)
    {
        Location = point == null ? (Location?)null : point.Location,
        IsVisible = true,
    };

    _animation = animation;
    _animatedTrack = track;

    _unitSubLayer.DrawAnimatedUnit(unit, animation);
}

/// <summary>
///   Resume animation.
/// </summary>
/// <param name="track">Track.</param>
/// <param name="animation">Animation.</param>
public void ResumeAnimation(TrackViewModel track, MapObjectAnimation animation)
{
    // Same as StartAnimation except that it neither stops a previous animation nor clears the
    // sub-layer first.
    if (track == null)
    {
        return;
    }

    var unit = track.Unit;
    if (unit == null)
    {
        return;
    }

    var trackPoints = track.Points;
    if (trackPoints == null)
    {
        return;
    }

    var point = trackPoints.FirstOrDefault(p => p != null);
    unit = new UnitViewModel(unit)
    {
        Location = point == null ? (Location?)null : point.Location,
        IsVisible = true,
    };

    _animation = animation;
    _animatedTrack = track;

    _unitSubLayer.DrawAnimatedUnit(unit, animation);
}

/// <summary>
///   Stopping animation.
/// </summary>
/// <param name="track">Track.</param>
public void StopAnimation(TrackViewModel track)
{
    if (track == null || track.Unit == null)
    {
        return;
    }

    // The sub-layer is cleared and the animation object is stopped only when the track's
    // RequestId matches the animated track's.
    var animatedTrack = _animatedTrack;
    if (animatedTrack == null || animatedTrack.RequestId != track.RequestId)
    {
        return;
    }

    // Clear the sub-layer before the null check on _animation, so the unit is removed even when no
    // animation object is stored.
    _unitSubLayer.Clear();

    var animation = _animation;
    if (animation == null)
    {
        return;
    }

    // Setting the field to null after Stop means a later call only clears the sub-layer and does
    // not stop the same animation twice.
    animation.Stop();
    _animation = null;
}

#endregion

#region Track added/removed/changed

/// <summary>
///   Adds the track.
/// </summary>
/// <param name="track">Track.</param>
public void AddTrack(TrackViewModel track)
{
    if (track == null)
    {
        return;
    }

    var map = _map;
    if (map != null)
    {
        Area? mapArea = map.GetViewArea();
        Area? trackArea = track.OuterArea;

        if (trackArea != null)
        {
            // Defer only when the track's area is known and the view area is unknown or does not
            // intersect it; a track with no OuterArea is drawn at once.
            if (mapArea == null || !mapArea.Value.IsIntersectsWith(trackArea.Value))
            {
                _deferredTracks.Add(track);
                // Waits one second off the UI thread, then retries on the UI thread. Remove
                // succeeds only if the track is still deferred, so RemoveTrack or Clear cancel the
                // retry. A track that is still out of view is deferred again, which repeats once a
                // second.
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(1000);
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        if (_deferredTracks.Remove(track))
                        {
                            AddTrack(track);
                        }
                    });
                });

                return;
            }
        }
    }

    var drawer = _drawer;
    // With no drawer a null draw object is stored, and DrawLayer fills it in later.
    _tracks[track] = drawer == null ? null : TrackDrawHelper.DrawTrack(drawer, track);

    // Removing before adding keeps a single subscription when the same track is added more than
    // once.
    track.PropertyChanged -= OnTrackPropertyChanged;
    track.PropertyChanged += OnTrackPropertyChanged;

    _tracksDrawOptions[track] = track.DrawOptions;
    track.DrawOptions.PropertyChanged -= OnTrackDrawOptionsPropertyChanged;
    track.DrawOptions.PropertyChanged += OnTrackDrawOptionsPropertyChanged;
}

/// <summary>
///   Removes the track.
/// </summary>
/// <param name="track">Track.</param>
public void RemoveTrack(TrackViewModel track)
{
    if (track == null)
    {
        return;
    }

    // Stop the animation before detaching so a track that is being animated does not leave its
    // unit on the map.
    StopAnimation(track);

    track.PropertyChanged -= OnTrackPropertyChanged;
    track.DrawOptions.PropertyChanged -= OnTrackDrawOptionsPropertyChanged;
    _deferredTracks.Remove(track);

    if (_tracksDrawOptions.ContainsKey(track))
    {
        _tracksDrawOptions.Remove(track);
    }

    // A deferred track was never put in _tracks, so there is nothing to erase once its events are
    // detached.
    if (!_tracks.ContainsKey(track))
    {
        return;
    }

    TrackDrawObject drawObject = _tracks[track];

    if (_drawer != null)
    {
        TrackDrawHelper.RemoveTrack(_drawer, drawObject);
    }

    _tracks.Remove(track);
}

#endregion

/// <summary>
///   Clears this instance.
/// </summary>
public void Clear()
{
    // ClearLayer erases the drawings and stops the animation; the loop after it detaches every
    // track before the dictionaries are emptied.
    ClearLayer();

    foreach (TrackViewModel track in _tracks.Keys)
    {
        track.PropertyChanged -= OnTrackPropertyChanged;
        track.DrawOptions.PropertyChanged -= OnTrackDrawOptionsPropertyChanged;
    }

    _tracksDrawOptions.Clear();
    _tracks.Clear();
    _deferredTracks.Clear();
}

/// <summary>
///   Closes this instance.
/// </summary>
public void Close()
{
    // Detaches the sub-layer's position event and clears it; the tracks themselves stay recorded.
    AnimatedUnitLayer unitSubLayer = _unitSubLayer;
    if (unitSubLayer == null)
    {
        return;
    }

    unitSubLayer.AnimationPositionChanged -= OnUnitAnimationPositionChanged;
    unitSubLayer.Clear();
}

#endregion
}
}
