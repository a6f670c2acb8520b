/*
 * Keeps a map layer of geofence view models and draws them through a single drawer chosen by the
 * map's graphic system, GDI or WPF. Two dictionaries keyed by geofence id hold the shared state:
 * _geofences holds every geofence the layer knows, and _drawedGeofences holds the handles the
 * drawer returned for shapes on the map. ChangeMap must run before anything appears, because it
 * creates the drawer and hooks the click and zoom handlers. A property change on a hooked geofence
 * redraws just that geofence. A map click selects a visible or already selected geofence under the
 * point and highlights it with a thicker border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Explorer.Modules.Map;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.GeoZones.Layer
{
  public class GeoZonesLayer : ILayer
  {

    /// <summary>
    /// Drawer handles by geofence id. A value is null when DrawGeofence ran while no drawer
    /// existed.
    /// </summary>
    private readonly Dictionary<int, object> _drawedGeofences;
    private readonly Dictionary<int, GeofenceViewModel> _geofences;
    private IGeoZoneDrawer _drawer;
    private double _opacity;
    private IMap _map;

    /// <summary>
    /// Returns null for any other graphic system. CreateDrawers then leaves the layer without a
    /// drawer and attaches no click handler.
    /// </summary>
    public static IGeoZoneDrawer CreateDrawer(IMap map, ILayer layer)
    {
      if (map.GraphicSystemType == Plugins.Map.Client.Drawing.GraphicSystemType.Gdi)
        return new GdiGeoZoneDrawer((Plugins.Map.Client.Map.Gdi.IGdiMap)map, layer);
      if (map.GraphicSystemType == Plugins.Map.Client.Drawing.GraphicSystemType.Wpf)
        return new WpfGeoZoneDrawer((IWpfMap)map, layer);
      return null;
    }

    public event EventHandler GeofenceSelected;
    public GeofenceViewModel SelectedGeofence { get; private set; }

    public GeoZonesLayer()
    {
      _drawedGeofences = new Dictionary<int, object>();
      _geofences = new Dictionary<int, GeofenceViewModel>();
    }

    public int ZIndex
    {
      get { return 1; }
    }

    private bool _isVisible;
    public bool IsVisible
    {
      get { return _isVisible; }
      // Only a real change draws or clears the layer, so assigning the same value again does
      // nothing. SetVisibility writes the field directly and bypasses this.
      set
      {
        var changed = _isVisible != value;
        _isVisible = value;
        if (!changed)
          return;
        if (value)
        {
          DrawLayer();
        }
        else
        {
          ClearLayer();
        }
      }
    }

    public void SetOpacity(double opacity)
    {
      _opacity = opacity;

      var drawer = _drawer;
      if (drawer == null)
        return;

      drawer.Opacity = opacity;

      Refresh();
    }

    /// <summary>
    /// The stored _map is unhooked, not oldMap. ClearLayer runs before CloseDrawers because
    /// removing shapes needs the old drawer, which CloseDrawers drops.
    /// </summary>
    public void ChangeMap(IMap oldMap, IMap newMap)
    {
      if (_map != null)
      {
        _map.RemoveHandlerZoomChanged(OnMapZoomChanged);
        ClearLayer();
        CloseDrawers();
      }

      _map = newMap;
      if (_map != null)
      {
        _map.AddHandlerZoomChanged(this, OnMapZoomChanged);
        CreateDrawers();
        DrawLayer();
      }
    }

    private void CreateDrawers()
    {
      var map = _map;
      if (map == null)
        return;

      var drawer = CreateDrawer(_map, this);
      if (drawer == null)
        return;

      drawer.Opacity = _opacity;

      _drawer = drawer;

      // The click handler is attached only once a drawer exists.
      map.AddHandlerMouseClick(this, OnMapClicked);
    }

    private void CloseDrawers()
    {
      _drawer = null;
      _map?.RemoveHandlerMouseClick(OnMapClicked);
    }

    private void OnMapClicked(object sender, LocationEventArgs e)
    {
      if (e?.Location == null)
        return;

      if (!IsVisible)
        return;

      // SelectGeofence removes and re-adds entries in _geofences, so the loop scans a copy, from
      // its end toward its start.
      var activeGeofences = new List<GeofenceViewModel>(_geofences.Values);
      if (activeGeofences.Count == 0)
        return;

      for (int i = activeGeofences.Count - 1; i >= 0; i--)
      {
        // Hidden geofences are not clickable, except the selected one, which stays drawn while
        // hidden.
        if (!(activeGeofences[i].IsVisible || activeGeofences[i] == SelectedGeofence))
          continue;

        if (activeGeofences[i].Contains(e.Location.Value))
        {
          SelectGeofence(activeGeofences[i]);
          GeofenceSelected?.Invoke(this, EventArgs.Empty);
          break;
        }
      }
    }

    /// <summary>
    /// The old selection is removed, which unhooks it and drops it from _geofences. Its border is
    /// reset, and it is then drawn again or only re-registered. The new one is undrawn, given
    /// border thickness 6 and drawn again.
    /// </summary>
    public void SelectGeofence(GeofenceViewModel geofence)
    {
      if (geofence == SelectedGeofence)
        return;

      var oldSelected = SelectedGeofence;
      if (oldSelected != null)
      {
        RemoveGeofence(oldSelected);
        oldSelected.BorderStyle = GeoZoneBorderStyle.Default;

        if (IsVisible && oldSelected.IsVisible)
            DrawGeofence(oldSelected);
        else
            AddGeofence(oldSelected);

        SelectedGeofence = null;
      }

      if (geofence != null)
      {
        UndrawGeofence(geofence);
        geofence.BorderStyle.Thickness = 6;
        DrawGeofence(geofence);
        // Set last because UndrawGeofence clears SelectedGeofence when it matches.
        SelectedGeofence = geofence;
      }
    }

    public void DrawLayer()
    {
      if (_drawer == null)
        return;

      FullRedraw();
    }

    /// <summary>
    /// Shapes are removed from the drawer, but their handles stay in _drawedGeofences. FullRedraw
    /// overwrites them by id.
    /// </summary>
    public void ClearLayer()
    {
      if (_drawer == null)
        return;

      foreach (var oldGeofence in _drawedGeofences.Values)
        _drawer.Remove(oldGeofence);
    }

    public void Clear()
    {
      // UndrawGeofence also resets SelectedGeofence to null.
      var selectedGeofence = SelectedGeofence;
      if (selectedGeofence != null)
        UndrawGeofence(selectedGeofence);

      ClearLayer();
      _drawedGeofences.Clear();
      _geofences.Clear();
    }

    public void SetGeoZones(IEnumerable<GeofenceViewModel> geoZones)
    {
      // Capture the selection before Clear, which undraws it and sets SelectedGeofence to null.
      // Because of that, the SelectGeofence call below never returns early and always reapplies
      // the highlight. The selection is restored on the new object with the same id, if present.
      var selectedGeofence = SelectedGeofence;

      Clear();

      foreach (var geoZone in geoZones)
        AddGeofence(geoZone);

      FullRedraw();

      if (selectedGeofence != null && _geofences.TryGetValue(selectedGeofence.GeofenceId, out var freshGeofence))
        SelectGeofence(freshGeofence);
    }

    /// <summary>
    /// AddGeofence registers and hooks the geofence first. Without a drawer, a null handle is
    /// stored.
    /// </summary>
    public void DrawGeofence(GeofenceViewModel geofence)
    {
      AddGeofence(geofence);
      _drawedGeofences[geofence.GeofenceId] = _drawer?.AddGeofence(geofence, false);
    }

    public void AddGeofence(GeofenceViewModel geofence)
    {
      if (geofence == null)
        return;

      // Unhooking before hooking means repeated calls leave a single handler.
      geofence.PropertyChanged -= GeofencePropertyChanged;
      geofence.PropertyChanged += GeofencePropertyChanged;
      _geofences[geofence.GeofenceId] = geofence;
    }

    /// <summary>
    /// The selected geofence is skipped in both branches, so its highlight is neither redrawn nor
    /// removed.
    /// </summary>
    public void UpdateGeozone(GeofenceViewModel geofence)
    {
      if (geofence == null)
        return;

      if (geofence.IsVisible)
      {
        if (SelectedGeofence != geofence)
        {
          if (IsVisible)
          {
            DrawGeofence(geofence);
          }
          else
          {
            AddGeofence(geofence);
          }
        }
      }
      else
      {
        if (SelectedGeofence != geofence)
          RemoveGeofence(geofence);
      }
    }

    public void UndrawGeofence(GeofenceViewModel geofence)
    {
      if (geofence == null)
        return;

      geofence.PropertyChanged -= GeofencePropertyChanged;

      if (_drawedGeofences.TryGetValue(geofence.GeofenceId, out object drawedGeofence))
      {
        _drawer?.Remove(drawedGeofence);
        _drawedGeofences.Remove(geofence.GeofenceId);
      }

      if (SelectedGeofence == geofence)
        SelectedGeofence = null;
    }

    /// <summary>
    /// Does nothing while the layer is hidden. The selection is remembered because UndrawGeofence
    /// clears it, and a selected geofence is drawn even when hidden.
    /// </summary>
    public void RedrawGeofence(GeofenceViewModel geofence)
    {
      if (geofence == null)
        return;

      if (!_isVisible)
        return;

      var wasSelected = geofence == SelectedGeofence;
      UndrawGeofence(geofence);
      if (geofence.IsVisible || wasSelected)
        DrawGeofence(geofence);
      else
        AddGeofence(geofence);
      if (wasSelected)
        SelectedGeofence = geofence;
    }

    /// <summary>
    /// Needs a non-null geofence: UndrawGeofence returns on null, but the id lookup after it would
    /// throw.
    /// </summary>
    public void RemoveGeofence(GeofenceViewModel geofence)
    {
      UndrawGeofence(geofence);
      if (_geofences.ContainsKey(geofence.GeofenceId))
        _geofences.Remove(geofence.GeofenceId);
    }

    /// <summary>
    /// Any property change on a hooked geofence redraws it and refreshes the drawer.
    /// </summary>
    private void GeofencePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (!(sender is GeofenceViewModel geofence))
        return;

      RedrawGeofence(geofence);
      Refresh();
    }

    /// <summary>
    /// Redraws only when a drawer exists and the value changes. For example, hidden and true gives
    /// !false == true, so a full redraw runs. The field is set directly, so the IsVisible setter's
    /// draw or clear does not run.
    /// </summary>
    public void SetVisibility(bool isZonesVisible)
    {
      var fullRedraw = _drawer != null && !IsVisible == isZonesVisible;
      _isVisible = isZonesVisible;

      if (fullRedraw)
        FullRedraw();
    }

    private void Refresh()
    {
      _drawer?.Refresh();
    }

    /// <summary>
    /// When visible, every geofence whose IsVisible is true is drawn. When hidden, only the
    /// selection is drawn, and the drawer is refreshed only in that branch.
    /// </summary>
    private void FullRedraw()
    {
      if (_drawer == null)
        return;

      ClearLayer();

      if (IsVisible)
      {
        // ToArray iterates over a snapshot of the entries.
        foreach (var geofence in _geofences.ToArray())
        {
          if (geofence.Value != null && geofence.Value.IsVisible)
            _drawedGeofences[geofence.Value.GeofenceId] = _drawer.AddGeofence(geofence.Value, false);
        }
      }
      else
      {
        var selectedGeofence = SelectedGeofence;
        if (selectedGeofence != null)
          _drawedGeofences[selectedGeofence.GeofenceId] = _drawer.AddGeofence(selectedGeofence, false);
        Refresh();
      }
    }

    public void CenterToGeoZone(GeofenceViewModel geofence)
    {
      if (geofence == null)
        return;

      var map = _map;
      if (map == null)
        return;

      var outerArea = geofence.OuterArea;
      if (!outerArea.HasValue)
        return;

      // Center of the bounding box. For example, north 50 and south 40 give 50 - 10/2 = 45, and
      // west 10 and east 20 give 10 + 10/2 = 15.
      var geoLocation = new Location(
        outerArea.Value.NorthLatitude -
        (outerArea.Value.NorthLatitude - outerArea.Value.SouthLatitude) / 2,
        outerArea.Value.WestLongitude +
        ((outerArea.Value.EastLongitude - outerArea.Value.WestLongitude)) / 2);

      map.SetMapCenter(geoLocation);
    }

    public void FocusGeoZone(GeofenceViewModel geofence)
    {
      if (geofence == null)
        return;

      var map = _map;
      if (map == null)
        return;

      var outerArea = geofence.OuterArea;
      if (!outerArea.HasValue)
        return;

      // Fits the view to the geofence's bounding box. Geofences without an outer area are ignored.
      map.SetViewArea(outerArea.Value, false);
    }

    /// <summary>
    /// Only the WPF drawer is rebuilt on zoom changes. Other graphic systems return here.
    /// </summary>
    private void OnMapZoomChanged(object sender, EventArgs e)
    {
      if (_map?.GraphicSystemType != Plugins.Map.Client.Drawing.GraphicSystemType.Wpf)
        return;

      ClearLayer();
      DrawLayer();
    }

    public void RemoveGroupGeofences(int groupId)
    {
      // ToArray is needed because RemoveGeofence changes _geofences during the loop.
      foreach (var geofence in _geofences.Values.Where(x => x.GroupId == groupId).ToArray())
        RemoveGeofence(geofence);
    }

    /// <summary>
    /// Every geofence in the group takes the group color. Visibility is copied only when the group
    /// sets it. Each is then redrawn, which has no effect while the layer is hidden.
    /// </summary>
    public void UpdateGroupGeofences(GeofenceGroupViewModel group)
    {
      if (group == null)
        return;

      foreach (var geofence in _geofences.Values.Where(x => x.GroupId == group.GroupId).ToArray())
      {
        geofence.Color = group.Color;

        if (group.AreGeofencesVisible.HasValue)
            geofence.IsVisible = group.AreGeofencesVisible.Value;

        RedrawGeofence(geofence);
      }
    }
  }
}
