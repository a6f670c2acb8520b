/*
 * Keeps at most one geofence in an interactive edit session on the map and passes on the finished
 * result. Nothing happens until ChangeMap supplies a map: it hooks zoom changes, builds a GDI or
 * WPF drawer and resumes any pending edit. BeginEdit picks a creator for a geofence without an
 * outer area, or an editor otherwise. The editor's Finished event ends the session and is reported
 * through EditingFinished.
 */
using System;
using System.Windows.Media;
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.GeoZones.Layer
{
  public class EditingGeoZoneLayer : ILayer
  {
    /// <summary>
    /// Returns null for any graphic system other than GDI or WPF; CreateDrawers then leaves the
    /// layer without a drawer or border style.
    /// </summary>
    public static IGeoZoneDrawer CreateDrawer(IMap map, ILayer layer)
    {
      if (map.GraphicSystemType == GraphicSystemType.Gdi)
        return new GdiGeoZoneDrawer((IGdiMap) map, layer);
      return map.GraphicSystemType == GraphicSystemType.Wpf ? (IGeoZoneDrawer) new WpfGeoZoneDrawer((IWpfMap) map, layer) : (IGeoZoneDrawer) null;
    }

    private IGeoZoneDrawer _drawer;
    private IMap _map;
    private IGeoZoneEditor _currentEditor;
    private GeoZoneBorderStyle _borderStyle;
    private GeofenceViewModel _editingGeoZone;
    private double _opacity;
    private bool _isVisible;

    public void SetOpacity(double opacity)
    {
      // Stored so that a drawer created later by CreateDrawers starts with the same opacity.
      _opacity = opacity;
      if (_drawer == null)
        return;
      _drawer.Opacity = opacity;
    }

    public int ZIndex
    {
      get { return 7; }
    }

    public bool IsVisible
    {
      get { return _isVisible; }
      set
      {
        // Drawing or clearing runs only on an actual change, so assigning the current value again
        // does not redraw.
        var changed = _isVisible != value;
        _isVisible = value;
        if (!changed)
          return;
        if (value)
          DrawLayer();
        else
          ClearLayer();
      }
    }

    public void ChangeMap(IMap oldMap, IMap newMap)
    {
      // The old map loses its zoom handler and the editor is cleared and closed, but
      // _editingGeoZone is kept so CreateDrawers can restart that edit on the new map.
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
      if (_map == null)
        return;

      var drawer = CreateDrawer(_map, this);
      if (drawer == null)
        return;
      _drawer = drawer;
      drawer.Opacity = _opacity;
      _borderStyle = new GeoZoneBorderStyle(2, Colors.Red, new float[] {3, 3});

      // Resumes an edit interrupted by a map change; BeginEdit proceeds because CloseDrawers has
      // already reset _currentEditor.
      if (_editingGeoZone != null)
        BeginEdit(_editingGeoZone);
    }

    private void CloseDrawers()
    {
      var editor = _currentEditor;
      if (editor != null)
        editor.Close();
      _currentEditor = null;
      _drawer = null;
    }

    public void DrawLayer()
    {
      var editor = _currentEditor;
      if (editor != null)
      {
        editor.Clear();
        editor.Draw();
      }
    }

    public void ClearLayer()
    {
      var editor = _currentEditor;
      if (editor != null)
        editor.Clear();
    }

    public void BeginEdit(GeofenceViewModel geofence)
    {
      var map = _map;
      var editor = _currentEditor;
      // While an editor exists, or before any map is set, the call is ignored and the geofence is
      // not stored.
      if (map == null || editor != null)
        return;

      _editingGeoZone = geofence;
      geofence.BorderStyle = _borderStyle;

      var isNew = !geofence.OuterArea.HasValue;
      if (isNew)
        _currentEditor = GeoZoneEditorFactory.GetCreator(geofence, map, _drawer);
      else
        _currentEditor = GeoZoneEditorFactory.GetEditor(geofence, map, _drawer);
      editor = _currentEditor;
      editor.Finished += OnEditingFinished;

      // A creator starts with no outline, so only an existing geofence is drawn at once.
      if (!isNew)
        editor.Draw();
    }

    public void EndEdit()
    {
      var editor = _currentEditor;
      if (editor != null)
        editor.EndEdit();
    }

    private void OnEditingFinished(object sender, GeofenceEventArgs e)
    {
      var geofence = e?.Geofence;
      if (geofence == null)
        return;

      _editingGeoZone = null;
      geofence.BorderStyle = GeoZoneBorderStyle.Default;

      var editor = _currentEditor;
      if (editor != null)
      {
        editor.Close();
        _currentEditor = null;
      }

      // A creation that ended without an outer area is closed without notifying EditingFinished
      // subscribers.
      if (!geofence.OuterArea.HasValue)
        return;

      RaiseEditingFinished(e);
    }

    public event EventHandler<GeofenceEventArgs> EditingFinished;

    private void RaiseEditingFinished(GeofenceEventArgs e)
    {
      var handler = EditingFinished;
      if (handler != null)
        handler(this, e);
    }

    private void OnMapZoomChanged(object sender, EventArgs e)
    {
      if (_map != null && _map.GraphicSystemType == GraphicSystemType.Wpf)
      {
        ClearLayer();
        DrawLayer();
      }
    }
  }
}
