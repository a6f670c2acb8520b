using System;
using Scout.Explorer.Modules.GeoZones.Controller;
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Explorer.Modules.GeoZones.GeofencesEditor;
using Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Explorer.Launcher;
using Scout.Infrastructure.Plugins;
using Scout.Plugins.Map.Client;

namespace Scout.Explorer.Modules.GeoZones
{
    /// <summary>
    /// The geofence module of the Studio (started by CoreModule): the geofence layers on the map,
    /// and, opened from a launcher toggle, the geofence tree docked on the left with the floating
    /// editor with which zones are drawn and edited on the map. The page of geofences (V0/geofences)
    /// docks with the tree and loads the groups and visible zones the layer draws; zones drawn or
    /// edited on the map wait in the edit panel to be saved.
    /// </summary>
    public class GeoZonesModule : IPlugin
    {
        private GeofenceControllerContext _context;
        private GeoZonesControllerViewModel _controller;
        private GeoZonesControllerView _controllerView;
        private GeofenceControllerPageViewModel _page;
        private GeofenceControllerPageView _pageView;
        private GeofenceControllerEditViewModel _edit;
        private GeofenceControllerEditView _editView;
        private GeofencesEditorViewModel _editor;
        private GeofencesEditorView _editorView;
        private LauncherToggleButton _editorButton;

        public void Plug()
        {
        }

        public void UnPlug()
        {
        }

        public void Start()
        {
            _context = new GeofenceControllerContext();
            MapsController.Instance.RegisterLayer(_context.Layer);
            MapsController.Instance.RegisterLayer(_context.EditingLayer);
            _context.EditingLayer.EditingFinished += OnEditingFinished;

            _controller = new GeoZonesControllerViewModel();
            _controllerView = new GeoZonesControllerView { Model = _controller };
            _controller.Closed += OnEditorClosedByUser;
            _controller.Load();

            _page = new GeofenceControllerPageViewModel(_context);
            _pageView = new GeofenceControllerPageView();
            _pageView.SetViewModel(_page);
            _page.Closed += OnEditorClosedByUser;
            _page.SelectedGroupChanged += OnPageSelectedGroupChanged;
            _page.SelectedGeofenceChanged += OnPageSelectedGeofenceChanged;
            _page.LoadGroupsAndVisibleGeofences();

            _edit = new GeofenceControllerEditViewModel(_context);
            _editView = new GeofenceControllerEditView();
            _editView.SetViewModel(_edit);
            _edit.Completed += OnEditCompleted;
            _context.Layer.GeofenceSelected += OnLayerGeofenceSelected;

            _editor = new GeofencesEditorViewModel();
            _editor.OnOpacityChanged += OnEditorOpacityChanged;
            _editor.OnShowGeofencesChanged += OnEditorShowGeofencesChanged;
            _editor.OnGeofenceCreatingStarted += OnEditorGeofenceEditRequested;
            _editor.OnGeofenceEditBegin += OnEditorGeofenceEditRequested;
            _editor.GeoZoneRemoved += OnEditorGeoZoneRemoved;
            _editor.Closed += OnEditorClosedByUser;
            _editorView = new GeofencesEditorView { Model = _editor };
            // New zones go into the group chosen on the page; deletions are asked and saved there.
            _editor.CanAddGeofence = false;
            _editor.CanDeleteGeofence = true;
            // The editor starts with zones shown, the context with its layer hidden.
            _context.Layer.SetVisibility(_editor.IsGeofencesVisible);

            _editorButton = new LauncherToggleButton(
                new Uri("/Scout.Explorer.Modules.GeoZones;component/Resources/geofences_s_logo.png", UriKind.Relative), 3,
                Properties.Resources.Module_Title);
            _editorButton.Checked += OnEditorButtonChecked;
            _editorButton.Unchecked += OnEditorButtonUnchecked;
            ViewController.Instance.RegisterLauncherItem(_editorButton);
        }

        public void Stop()
        {
            var editorButton = _editorButton;
            if (editorButton != null)
            {
                editorButton.Checked -= OnEditorButtonChecked;
                editorButton.Unchecked -= OnEditorButtonUnchecked;
                ViewController.Instance.UnRegisterLauncherItem(editorButton);
                _editorButton = null;
            }

            var editor = _editor;
            if (editor != null)
            {
                CloseEditor();
                editor.OnOpacityChanged -= OnEditorOpacityChanged;
                editor.OnShowGeofencesChanged -= OnEditorShowGeofencesChanged;
                editor.OnGeofenceCreatingStarted -= OnEditorGeofenceEditRequested;
                editor.OnGeofenceEditBegin -= OnEditorGeofenceEditRequested;
                editor.GeoZoneRemoved -= OnEditorGeoZoneRemoved;
                editor.Closed -= OnEditorClosedByUser;
                _editor = null;
                _editorView = null;
            }

            var controller = _controller;
            if (controller != null)
            {
                controller.Closed -= OnEditorClosedByUser;
                _controller = null;
            }
            _controllerView = null;

            var page = _page;
            if (page != null)
            {
                page.Closed -= OnEditorClosedByUser;
                page.SelectedGroupChanged -= OnPageSelectedGroupChanged;
                page.SelectedGeofenceChanged -= OnPageSelectedGeofenceChanged;
                _page = null;
                _pageView = null;
            }

            var edit = _edit;
            if (edit != null)
            {
                edit.Completed -= OnEditCompleted;
                _edit = null;
                _editView = null;
            }

            var context = _context;
            if (context != null)
            {
                context.EditingLayer.EndEdit();
                context.EditingLayer.EditingFinished -= OnEditingFinished;
                context.Layer.GeofenceSelected -= OnLayerGeofenceSelected;
                MapsController.Instance.UnregisterLayer(context.EditingLayer);
                MapsController.Instance.UnregisterLayer(context.Layer);
                _context = null;
            }
        }

        private void OnEditorOpacityChanged(object sender, OpacityEventArgs e)
        {
            _context?.SetOpacity(e.Opacity);
        }

        /// <summary>
        /// Only the layer's visibility follows the toggle: the layer keeps the visible zones the
        /// page loaded (SetShowGeofence with none would enumerate null).
        /// </summary>
        private void OnEditorShowGeofencesChanged(object sender, ShowGeofencesChangedEventArgs e)
        {
            _context?.Layer.SetVisibility(e.IsGeofencesVisible);
        }

        /// <summary>
        /// A new zone (no area yet) is drawn with the creator of its shape, an existing one edited
        /// with its editor; the editing layer picks which.
        /// </summary>
        private void OnEditorGeofenceEditRequested(object sender, GeofenceEventArgs e)
        {
            if (e?.Geofence == null || _context == null)
                return;
            _editor.IsEditMode = true;
            _context.EditingLayer.BeginEdit(e.Geofence);
        }

        private void OnEditingFinished(object sender, GeofenceEventArgs e)
        {
            var editor = _editor;
            if (editor != null)
                editor.IsEditMode = false;
            if (e?.Geofence == null)
                return;
            _context?.Layer.UpdateGeozone(e.Geofence);
            // The drawn or edited zone waits in the edit panel until it is saved or cancelled.
            var edit = _edit;
            if (edit == null)
                return;
            edit.AddGeofence(e.Geofence);
            ViewController.Instance.Dock(edit, _editView, DockingPlace.Left);
            ViewController.Instance.Activate(edit);
        }

        private void OnEditCompleted(object sender, EventArgs e)
        {
            var edit = _edit;
            if (edit != null)
                ViewController.Instance.Undock(edit);
        }

        private void OnPageSelectedGroupChanged(object sender, EventArgs e)
        {
            var group = _page?.TargetGroup;
            var editor = _editor;
            if (editor == null)
                return;
            editor.SelectedGeofenceGroup = group;
            editor.CanAddGeofence = group != null && group.CanAdd;
        }

        private void OnPageSelectedGeofenceChanged(object sender, EventArgs e)
        {
            if (_editor != null)
                _editor.SelectedGeofence = _page?.SelectedGeofence;
        }

        private void OnLayerGeofenceSelected(object sender, EventArgs e)
        {
            if (_editor != null)
                _editor.SelectedGeofence = _context?.Layer.SelectedGeofence;
        }

        private void OnEditorGeoZoneRemoved(object sender, GeofenceEventArgs e)
        {
            if (e?.Geofence == null)
                return;
            // A zone not yet saved (id 0 or below) only leaves the map.
            if (e.Geofence.GeofenceId > 0 && _page != null)
                _page.DeleteGeofence(e.Geofence);
            else
                _context?.Layer.RemoveGeofence(e.Geofence);
        }

        private void OnEditorButtonChecked(object sender, EventArgs e)
        {
            var editor = _editor;
            if (editor == null)
                return;
            // The geofence tree docks beside the map while the drawing toolbar floats over it.
            if (_controller != null)
                ViewController.Instance.Dock(_controller, _controllerView, DockingPlace.Left);
            if (_page != null)
                ViewController.Instance.Dock(_page, _pageView, DockingPlace.Left);
            ViewController.Instance.Dock(editor, _editorView, DockingPlace.Floating);
            ViewController.Instance.Activate(editor);
        }

        private void OnEditorButtonUnchecked(object sender, EventArgs e)
        {
            CloseEditor();
        }

        private void OnEditorClosedByUser(object sender, EventArgs e)
        {
            if (_editorButton != null)
                _editorButton.IsChecked = false;
        }

        private void CloseEditor()
        {
            var editor = _editor;
            if (editor != null)
                ViewController.Instance.Undock(editor);
            var controller = _controller;
            if (controller != null)
                ViewController.Instance.Undock(controller);
            var page = _page;
            if (page != null)
                ViewController.Instance.Undock(page);
        }
    }
}
