/*
 * Connects a docked charts panel to the shared track and chart models and to the map. Start builds
 * a map icon layer, a view model bound to that layer, and a view for the view model, then
 * subscribes to events from TracksModel and ChartsModel. Chart requests run on the UI thread: they
 * load charts into the view model and dock the panel at the bottom. If the charts being shown are
 * removed, or the user closes the panel, it is undocked. Time changes in the panel go out to
 * TracksModel, and position changes for the shown unit and period move the panel's indicator. Plug
 * and UnPlug register and remove the sensor chart setting description.
 */
using System;
using System.Windows;
using Scout.Explorer.Modules.Charts.Controller;
using Scout.Explorer.Modules.Charts.Layer;
using Scout.Explorer.Modules.Charts.Properties;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Globalization;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Plugins;
using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Map.Client;

namespace Scout.Explorer.Modules.Charts
{
    public class ChartsModule : IPlugin
    {
        /// <summary>
        /// View model behind the docked panel. It is null before Start and after Stop, which is why
        /// each handler checks it before use.
        /// </summary>
        private ChartsControllerViewModel _controller;
        private ChartsControllerView _controllerView;
        /// <summary>
        /// Map layer created in Start and passed to the view model. It is registered with
        /// MapsController in Start and unregistered in Stop.
        /// </summary>
        private ChartUnitIconLayer _layer;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenController()
        {
            if (_controller == null)
                return;

            // Docks only when the panel is not already shown, so a second request while it is open
            // reuses the existing panel instead of docking it again.
            if (!_controller.IsVisible)
                ViewController.Instance.Dock(_controller, _controllerView, DockingPlace.Bottom, null);

            _controller.IsVisible = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseController()
        {
            if (_controller == null)
                return;

            // Undocks only a visible panel. OnControllerClosed then sets IsVisible to false either
            // way.
            if (_controller.IsVisible)
                ViewController.Instance.Undock(_controller);

            OnControllerClosed();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnControllerClosed()
        {
            // Needs both the view model and the view; if either is missing, the visibility flag is
            // left unchanged.
            if (_controller == null || _controllerView == null)
                return;
            _controller.IsVisible = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnControllerClosedByUser(object sender, EventArgs e)
        {
            CloseController();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChartsRequested(object sender, ChartsRequestEventArgs chartRequest)
        {
            // The work is queued with BeginInvokeInUiThread, so the null checks inside run when
            // the queued action executes, not when the event fires.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (_controller == null || chartRequest == null)
                    return;

                // Charts are loaded first and the panel is opened afterwards, so it docks with the
                // new content already set.
                _controller.SetCharts(chartRequest.ChartsRequest, true);
                OpenController();
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelectChartsRequested(object sender, SelectChartsRequestEventArgs chartRequest)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (_controller == null || chartRequest == null || !_controller.SelectChartsCommand.CanExecute())
                    return;

                // Unlike OnChartsRequested, opening is handed to SelectCharts as a callback, so
                // the panel docks only if the view model calls it. The false argument is the one
                // difference from the computed-charts handler below.
                _controller.SelectCharts(chartRequest.ChartsRequest, chartRequest.HasAssociatedTrack, false, OpenController);
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSelectComputedChartsRequested(object sender, SelectChartsRequestEventArgs chartRequest)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (_controller == null || chartRequest == null || !_controller.SelectChartsCommand.CanExecute())
                    return;

                _controller.SelectCharts(chartRequest.ChartsRequest, chartRequest.HasAssociatedTrack, true, OpenController);
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChartsRemoved(object sender, ChartsRequestEventArgs chartRequest)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (chartRequest?.ChartsRequest?.Unit == null)
                    return;
                // Captured once, so the matching test and the UnsetCharts call below use the same
                // instance.
                var controller = _controller;
                var currentRequest = controller?.CurrentRequest;
                // Closes only when the removal targets the request now shown. Both unit id and
                // request id must match: with unit 7 and request 3 shown, a removal for unit 7 and
                // request 4 leaves the panel open.
                if (currentRequest?.Unit == null || currentRequest.Unit.UnitId != chartRequest.ChartsRequest.Unit.UnitId || currentRequest.RequestId != chartRequest.ChartsRequest.RequestId)
                    return;
                // The panel is undocked first, and then the charts are unset on the captured view
                // model.
                CloseController();
                controller.UnsetCharts(chartRequest.ChartsRequest);
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCurrentTimeChanged(object sender, DateTimeEventArgs e)
        {
            var controller = _controller;
            if (controller == null || e == null)
                return;
            // Passes this module as the source. OnTrackPositionChanged ignores events whose
            // EventSource is this module.
            TracksModel.Instance.ChangeTrackCurrentTime(this, controller.CurrentRequest, e.Value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTrackPositionChanged(object sender, ChartPositionInfoEventArgs e)
        {
            if (e == null || e.EventSource == this)
                return;

            var controller = _controller;
            var request = controller?.CurrentRequest;
            if (request == null || e.ChartRequest == null)
                return;
            if (request.Unit == null || e.ChartRequest.Unit == null)
                return;
            if (request.Unit.UnitId != e.ChartRequest.Unit.UnitId)
                return;
            // Unit id and request period must both match the shown request. Request ids are not
            // compared here, unlike in OnChartsRemoved.
            if (!request.RequestPeriod.Equals(e.ChartRequest.RequestPeriod))
                return;

            controller.ChangeIndicator(e.Position);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Plug()
        {
            // UnPlug removes the registration by SensorChartSetting.Id, which is the same id this
            // SensorSettingInfo reports.
            SettingsController.Instance.RegisterSettingsInfo(new Settings.SensorSettingInfo());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UnPlug()
        {
            SettingsController.Instance.UnregisterSettingsInfo(Settings.SensorChartSetting.Id);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Start()
        {
            // The layer is built and registered first because the view model's constructor takes
            // it.
            _layer = new ChartUnitIconLayer();
            MapsController.Instance.RegisterLayer(_layer);

            _controller = new ChartsControllerViewModel(_layer);
            _controller.CurrentTimeChanged += OnCurrentTimeChanged;
            _controller.Closed += OnControllerClosedByUser;
            _controllerView = new ChartsControllerView { Model = _controller };
            // Each handler is removed before it is added, so running Start twice still leaves a
            // single subscription on each event.
            TracksModel.Instance.ChartsRemoveEvent -= OnChartsRemoved;
            TracksModel.Instance.ChartsRemoveEvent += OnChartsRemoved;
            TracksModel.Instance.TrackPositionChangedEvent -= OnTrackPositionChanged;
            TracksModel.Instance.TrackPositionChangedEvent += OnTrackPositionChanged;
            ChartsModel.Instance.ChartsRequestsEvent -= OnChartsRequested;
            ChartsModel.Instance.ChartsRequestsEvent += OnChartsRequested;
            ChartsModel.Instance.SelectChartsRequestEvent -= OnSelectChartsRequested;
            ChartsModel.Instance.SelectChartsRequestEvent += OnSelectChartsRequested;
            ChartsModel.Instance.SelectComputedChartsRequestEvent -= OnSelectComputedChartsRequested;
            ChartsModel.Instance.SelectComputedChartsRequestEvent += OnSelectComputedChartsRequested;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Stop()
        {
            MapsController.Instance.UnregisterLayer(_layer);

            TracksModel.Instance.ChartsRemoveEvent -= OnChartsRemoved;
            TracksModel.Instance.TrackPositionChangedEvent -= OnTrackPositionChanged;
            ChartsModel.Instance.ChartsRequestsEvent -= OnChartsRequested;

            // The view model is cleared and detached, and then CloseController runs while
            // _controller is still set; CloseController returns early on null, so nulling first
            // would skip the undock.
            if (_controller != null)
            {
                _controller.Clear();
                _controller.CurrentTimeChanged -= OnCurrentTimeChanged;
                _controller.Closed -= OnControllerClosedByUser;
                CloseController();
                _controller = null;
            }

            if (_controllerView != null)
            {
                // Detaches the view from the model before the reference is dropped.
                _controllerView.Model = null;
                _controllerView = null;
            }
        }
    }

    public class ResourceProvider : ResourceProviderBase<Scout.Explorer.Modules.Charts.Properties.Resources>
    {
        protected override Scout.Explorer.Modules.Charts.Properties.Resources CreateResources()
        {
            return new Scout.Explorer.Modules.Charts.Properties.Resources();
        }
    }
}
