/*
 * Connects the distance measuring tool to the map plugin host. Plug registers a map layer, and
 * that layer's LocationAdded events feed points into the current view model. Start registers a
 * toolbar toggle whose Checked and Unchecked events open and close a dialog window. Each opening
 * builds a fresh view model and view, and that model's LocationRemoved and Cleared events are
 * routed back to erase drawings on the layer. Plug must run before the toggle is first checked,
 * since showing, closing and the model's events all use the layer.
 */
using Scout.Explorer.Modules.DistanceMeasure.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Plugins;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.MapToolbar;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Explorer.Modules.DistanceMeasure.Layer;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.DistanceMeasure
{
    public class DistanceMeasureModule : IPlugin
    {
        /// <summary>
        /// Set when the dialog is shown and reset to null by OnWindowClosed, so it serves as the
        /// open flag.
        /// </summary>
        private RadWindow _window;
        private volatile object _locker;
        /// <summary>
        /// Kept after the window closes, so OnLocationAdded keeps feeding it until the next opening
        /// replaces it.
        /// </summary>
        private DistanceMeasureViewModel _model;
        private DistanceMeasureLayer _layer;
        private MapToolbarToggleButton _toolbarButton;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DistanceMeasureModule()
        {
            _locker = new object();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ToolbarButtonUnchecked(object sender, EventArgs e)
        {
            CloseDistanceMeasure();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ToolbarButtonChecked(object sender, EventArgs e)
        {
            ShowDistanceMeasure();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowDistanceMeasure()
        {
            // Checking once outside and again inside the lock lets repeated Checked events open
            // only one window.
            if (_window != null) return;
            lock (_locker)
            {
                if (_window != null) return;
                // Detaching the previous model's events before replacing it stops that old model
                // from erasing drawings on the layer.
                if (_model != null)
                {
                    _model.LocationRemoved -= OnLastLocationRemoved;
                    _model.Cleared -= OnCleared;
                }
                _model = new DistanceMeasureViewModel();
                _model.LocationRemoved += OnLastLocationRemoved;
                _model.Cleared += OnCleared;
                var view = new DistanceMeasureView { Model = _model };
                _window = new RadWindow
                {
                    Header = _model.Title,
                    Content = view,
                    Padding = new Thickness(16, 10, 16, 10),
                    CanClose = true,
                    ResizeMode = ResizeMode.NoResize,
                    WindowState = WindowState.Normal,
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    SizeToContent = true
                };
                _window.Closed += OnWindowClosed;
                _window.Show();
                // Points show on the map only while the dialog is open; OnWindowClosed hides the
                // layer again.
                _layer.IsVisible = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseDistanceMeasure()
        {
            // Drawings are cleared first, so they vanish even when no window is open and Close is
            // skipped.
            _layer.ClearAll();
            _window?.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnWindowClosed(object sender, EventArgs e)
        {
            lock (_locker)
            {
                _layer.IsVisible = false;
                // Unchecks the toggle so it matches the window when the window is closed by its
                // own close button rather than from the toolbar.
                _toolbarButton.IsChecked = false;
                _window.Closed -= OnWindowClosed;
                _window = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnLocationAdded(object sender, LocationEventArgs e)
        {
            // Locations picked on the map before the dialog was first opened have no model to go
            // to and are dropped.
            if (_model == null || e == null) return;
            if (!e.Location.HasValue) return;
            _model.AddLocation(e.Location.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCleared(object sender, EventArgs e)
        {
            _layer.ClearAll();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnLastLocationRemoved(object sender, LocationEventArgs e)
        {
            if (e == null) return;
            if (!e.Location.HasValue) return;
            _layer.RemoveLocation(e.Location.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Plug()
        {
            _layer = new DistanceMeasureLayer();
            _layer.LocationAdded += OnLocationAdded;
            MapsController.Instance.RegisterLayer(_layer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnPlug()
        {
            // Returns when Plug never ran; the layer field itself is kept.
            if (_layer == null) return;
            _layer.LocationAdded -= OnLocationAdded;
            MapsController.Instance.UnregisterLayer(_layer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            // Relative pack URI of the toolbar icon embedded in this assembly.
            var iconUri = new Uri("/Scout.Explorer.Modules.DistanceMeasure;component/Toolbar/DistanceMeasure_20x20.png", UriKind.Relative);
            _toolbarButton = new MapToolbarToggleButton(
                iconUri,
                1,
                Resources.Module_Title);
            _toolbarButton.Checked += ToolbarButtonChecked;
            _toolbarButton.Unchecked += ToolbarButtonUnchecked;
            MapsController.Instance.RegisterToolbarItem(_toolbarButton);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            CloseDistanceMeasure();
            // The measurement is closed first; without a registered button there are no handlers
            // to detach.
            if (_toolbarButton == null) return;
            _toolbarButton.Checked -= ToolbarButtonChecked;
            _toolbarButton.Unchecked -= ToolbarButtonUnchecked;
            MapsController.Instance.UnRegisterToolbarItem(_toolbarButton);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoutId GetId()
        {
            // A fixed GUID together with the current assembly version identifies this plugin.
            return new ScoutId(new Guid("2d15b113-783d-4b53-98af-409b214bf52e"), VersionHelper.CurrentAssemblyVersion);
        }
    }
}
