/*
 * Connects the track feature to the host application. Start builds a map layer, a docked
 * controller view model with its view and a launcher toggle, then subscribes to the shared tracks
 * model, settings, units and server connection. Track events from the model are moved to the UI
 * thread and passed to AddTrack, which creates or updates controller items, centers the map and
 * puts only fully loaded items on the layer. Removal goes through RemoveTrack, which detaches
 * handlers, clears charts and layer graphics, and closes the controller once the list is empty.
 * Start must run before any handler fires, because most handlers dereference _controller and
 * _layer directly.
 */
using Scout.Explorer.Modules.Tracks.Controller;
using Scout.Explorer.Modules.Tracks.Layer;
using Scout.Explorer.Modules.Tracks.TrackDrawSettings.Base;
using Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Explorer.Launcher;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Plugins;
using Scout.Platform.Metadata.ClientLimitations;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.Settings;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client;
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

namespace Scout.Explorer.Modules.Tracks
{
    public class TracksModule : IPlugin
    {
        /// <summary>
        /// Set once in Start from client limitations. When true, centering the item at index 0 of
        /// the controller list hides every other track.
        /// </summary>
        private bool _showOnlyOneTrack;
        private TracksControllerViewModel _controller;
        private TracksControllerView _controllerView;
        private TracksLayer _layer;
        private LauncherToggleButton _launcherButton;
        private ViewSetting _viewSettings;

        /// <summary>
        /// Serialises the find-or-create step in AddTrack. Because it is static, every instance of
        /// the module shares it.
        /// </summary>
        private static readonly object TracksLocker = new object();

        /// <summary>
        /// When the connection state changes, every track still loading (IsBusy) is dropped. The
        /// list is copied with ToList because RemoveTrack removes items from _controller.Tracks
        /// during the loop. The null check is repeated inside the queued lambda because Stop may
        /// null _controller before it runs.
        /// </summary>
        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            if (_controller == null)
            {
                return;
            }

            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (_controller != null)
                {
                    _controller.Tracks.Where(track => track.IsBusy).ToList().ForEach(RemoveTrack);
                }
            });
        }

        #region Launcher

        /// <summary>
        /// Calls UnInitLauncherButton first, so a repeated call does not leave an older button
        /// registered with its handlers still attached.
        /// </summary>
        private void InitLauncherButton()
        {
            UnInitLauncherButton();

            var uri  = new Uri(ResourceUri.TracksIconUri, UriKind.Relative);
            _launcherButton  = new LauncherToggleButton(uri, 1, Properties.Resources.Module_Title);

            _launcherButton.Checked += OnLauncherButtonChecked;
            _launcherButton.Unchecked += OnLauncherButtonUnchecked;

            ViewController.Instance.RegisterLauncherItem(_launcherButton);
        }

        /// <summary>
        /// Detaches the handlers and unregisters the button, but leaves the field pointing at it.
        /// </summary>
        private void UnInitLauncherButton()
        {
            if (_launcherButton == null)
            {
                return;
            }

            _launcherButton.Checked -= OnLauncherButtonChecked;
            _launcherButton.Unchecked -= OnLauncherButtonUnchecked;

            ViewController.Instance.UnRegisterLauncherItem(_launcherButton);
        }

        private void OnLauncherButtonUnchecked(object sender, EventArgs e)
        {
            CloseController();
        }

        private void OnLauncherButtonChecked(object sender, EventArgs e)
        {
            OpenController();
        }

        /// <summary>
        /// Undocks only a visible controller, then resets the flags. _controller must be non-null
        /// here, which is why Stop calls this before clearing the field.
        /// </summary>
        private void CloseController()
        {
            if (_controller.IsVisible)
            {
                ViewController.Instance.Undock(_controller);
            }

            OnControllerClosed();
        }

        /// <summary>
        /// Docks the controller on the left and activates it only when it is not already visible,
        /// so repeated opens do not dock it twice.
        /// </summary>
        private void OpenController()
        {
            if (!_controller.IsVisible)
            {
                ViewController.Instance.Dock(_controller, _controllerView, DockingPlace.Left);
                ViewController.Instance.Activate(_controller);
            }

            // The visible property on the launcher items can be modified
            // by the launcher item and must always be re-set.
            _controller.IsVisible = true;
            _launcherButton.IsChecked = true;
        }

        private void OnControllerClosed()
        {
            _controller.IsVisible = false;
            _launcherButton.IsChecked = false;
        }

        /// <summary>
        /// Raised by the controller's Closed event. It only resets the visibility flag and the
        /// launcher button and does not undock.
        /// </summary>
        private void OnControllerClosedByUser(object sender, EventArgs e)
        {
            OnControllerClosed();
        }

        #endregion

        #region Evens of tracks model

        /// <summary>
        /// A loading track is added as busy. AddTrack then creates or updates the controller item
        /// but does not draw it on the layer yet.
        /// </summary>
        private void OnTrackShowLoading(object sender, TrackEventArgs e)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                AddTrack(e.Track, true);
            });
        }

        /// <summary>
        /// The loaded event reaches the same item by RequestId. A busy item is updated through
        /// ChangeTrack, marked not busy, then centered and drawn.
        /// </summary>
        private void OnTrackShowLoaded(object sender, TrackEventArgs track)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                AddTrack(track.Track, false);
            });
        }

        private void OnTrackRemove(object sender, TrackEventArgs track)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                RemoveTrack(track.Track);
            });
        }

        /// <summary>
        /// Copies the list first because each RemoveTrack call removes from _controller.Tracks.
        /// </summary>
        private void OnTrackRemoveAll(object sender, EventArgs e)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (_controller == null)
                {
                    return;
                }

                _controller.Tracks.ToList().ForEach(RemoveTrack);
            });
        }

        /// <summary>
        /// Events whose source is this module are ignored. OnLayerTrackAnimationPositionChanged
        /// reports positions with this as the source, so without the check the layer's own position
        /// would be applied back to the track. The track is found by unit id plus request period.
        /// </summary>
        private void OnPlayingTrackPositionChanged(object sender, ChartPositionInfoEventArgs e)
        {
            if (e == null || ReferenceEquals(e.EventSource, this))
            {
                return;
            }

            if ((e.ChartRequest == null) || (e.ChartRequest.Unit == null))
            {
                return;
            }

            var chartedTrack = _controller.Tracks.FirstOrDefault(track => (track.UnitId == e.ChartRequest.Unit.UnitId) && track.RequestPeriod.Equals(e.ChartRequest.RequestPeriod));

            if (chartedTrack == null)
            {
                return;
            }

            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                chartedTrack.SetCurrentTime(e.Position);
            });
        }

        #endregion

        #region Events of tracks layer

        /// <summary>
        /// Forwards the layer's animation position to the tracks model so other listeners can
        /// follow the playing track. The track is found by RequestId.
        /// </summary>
        private void OnLayerTrackAnimationPositionChanged(object sender, TrackAnimationEventArgs e)
        {
            if (e == null || e.Track == null)
            {
                return;
            }

            var track = _controller.Tracks.FirstOrDefault(t => t.RequestId == e.Track.RequestId);
            if (track == null)
            {
                return;
            }

            TracksModel.Instance.ChangeTrackCurrentTime(this, track.ChartsRequest, e.AnimationPosition);
        }

        #endregion

        #region Events of settings

        /// <summary>
        /// Tracks that are ready are marked busy while the new speed format is applied, then set
        /// back. Tracks that were already busy stay busy. The format is pushed to existing items
        /// only when the layer exists and at least one track is visible; otherwise it is just
        /// stored in _viewSettings for items created later.
        /// </summary>
        private void OnViewSettingChanged(ViewSetting setting)
        {
            var readyTracks = _controller.Tracks.Where(track => !track.IsBusy).ToList();
            foreach (var track in readyTracks)
            {
                track.IsBusy = true;
            }
            _viewSettings = setting;

            if (_layer != null && _controller.Tracks != null && _controller.Tracks.Count > 0)
            {
                if (_controller.Tracks.Any(item => item.IsVisible))
                {
                    _controller.Tracks.ToList().ForEach(track => 
                    {
                        track.DrawOptions.SpeedFormat = setting.SpeedFormat;
                    });
                }
            }

            foreach (var track in readyTracks)
            {
                track.IsBusy = false;
            }
        }

        #endregion

        #region Events of controller

        /// <summary>
        /// Re-requests the item's charts so its graphics are rebuilt after visibility changes.
        /// </summary>
        private void OnControllerTrackGraphicsVisibilityChanged(object sender, EventArgs e)
        {
            var track = sender as TracksControllerItemViewModel;
            if (track == null)
            {
                return;
            }

            var chartsRequest = track.ChartsRequest;
            ChartsModel.Instance.RequestCharts(chartsRequest); // Update graphics
        }

        /// <summary>
        /// Starting playback makes the track visible and shows the map, then zooms to the track's
        /// outer area on the UI thread. It then marks the track as playing and starts the layer
        /// animation with the player's animation.
        /// </summary>
        private void OnControllerTrackPlayerStarted(object sender, EventArgs e)
        {
            var track = sender as TracksControllerItemViewModel;
            if (track == null)
            {
                return;
            }

            track.IsVisible = true;

            MapsController.Instance.ShowMap(() =>
            {
                var trackOuterArea = track.OuterArea;
                if (trackOuterArea.HasValue)
                {
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        MapsController.Instance.ChangeViewArea(trackOuterArea.Value, null);
                    });
                }
            });

            _controller.ChangePlayingTrack(track);

            _layer.StartAnimation(track, track.PlayerModel.Animation);
        }

        /// <summary>
        /// Resuming shows the map and marks the track as playing, but neither zooms nor restarts
        /// the layer animation.
        /// </summary>
        private void OnControllerTrackPlayerResumed(object sender, EventArgs e)
        {
            var track = sender as TracksControllerItemViewModel;
            if (track == null)
            {
                return;
            }

            track.IsVisible = true;

            MapsController.Instance.ShowMap();

            _controller.ChangePlayingTrack(track);
        }

        /// <summary>
        /// Only stops the layer animation; the track stays visible.
        /// </summary>
        private void OnControllerTrackPlayerStopped(object sender, EventArgs e)
        {
            var track = sender as TracksControllerItemViewModel;
            if (track == null)
            {
                return;
            }

            _layer.StopAnimation(track);
        }

        /// <summary>
        /// Cancelling goes through CancelTrack, which acts only on controller items.
        /// </summary>
        private void OnControllerTrackCancelling(object sender, TrackEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            CancelTrack(e.Track);
        }

        private void OnControllerTrackCentering(object sender, TrackEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            CenterTrack(e.Track);
        }

        private void OnControllerTrackRemoving(object sender, TrackEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            RemoveTrack(e.Track);
        }

        #endregion

        #region Base Methods

        /// <summary>
        /// Behaviour depends on whether an item with the same RequestId already exists. An existing
        /// non-busy item is only re-centered and never updated. An existing busy item gets the new
        /// busy flag and the new track data. A missing item is created with the busy flag and the
        /// current speed format, then subscribed to player events.
        /// </summary>
        private void AddTrack(TrackViewModel track, bool isBusy)
        {
            if (track == null)
            {
                return;
            }

            lock (TracksLocker)
            {
                var item = _controller.Tracks.FirstOrDefault(t => t != null && t.RequestId.Equals(track.RequestId));
                
                if ((item != null) && (item.IsBusy == false))
                {
                    // isLastTrack is true when the item sits at index 0 of the list. For example,
                    // with Tracks [A, B] and item A, it is true.
                    var isLastTrack = _controller.Tracks.Count > 0 && _controller.Tracks[0].RequestId == item.RequestId;
                    CenterTrack(item, track.NeedToCenterMap, null, isLastTrack);
                    return;
                }

                var controller = _controller; // Идет добавление нового трека, обновляем контроель
                if (item == null)
                {
                    var setting = _viewSettings;
                    // If the view settings have not arrived yet, the speed format falls back to an
                    // empty string.
                    item = new TracksControllerItemViewModel(track)
                    {
                        IsBusy = isBusy,
                        DrawOptions =
                        {
                            SpeedFormat = setting != null ? setting.SpeedFormat : string.Empty
                        }
                    };
                    item.PlayerStarted += OnControllerTrackPlayerStarted;
                    item.PlayerResumed += OnControllerTrackPlayerResumed;
                    item.PlayerStopped += OnControllerTrackPlayerStopped;
                    item.GraphicsVisibilityChanged += OnControllerTrackGraphicsVisibilityChanged;
                    if (controller != null)
                    {
                        controller.AddTrack(item);
                    }
                }
                else
                {
                    item.IsBusy = isBusy;
                    item.ChangeTrack(track);
                }

                if (controller != null)
                {
                    // The controller is opened only when the incoming track asks for it.
                    if (track.NeedToOpenController)
                    {
                        OpenController();
                    }
                }
                
                var layer = _layer; // Отображать, когда трек не загрузили окончательно не надо.
                // The layer add is passed as the centering callback, so it runs after the view
                // area change, or straight away when NeedToCenterMap is false.
                if (layer != null && !item.IsBusy)
                {
                    var isLastTrack = _controller.Tracks.Count > 0 && _controller.Tracks[0].RequestId == item.RequestId;
                    CenterTrack(item, track.NeedToCenterMap, () =>
                    {
                        ThreadExtensions.BeginInvokeInUiThread(() => layer.AddTrack(item));
                    }, isLastTrack);
                }
            }
        }

        /// <summary>
        /// Marks the item cancelled before removing it. A TrackViewModel that is not a controller
        /// item is ignored.
        /// </summary>
        private void CancelTrack(TrackViewModel track)
        {
            var item = track as TracksControllerItemViewModel;
            if (item == null)
            {
                return;
            }

            item.IsCancelled = true;

            RemoveTrack(track);
        }

        /// <summary>
        /// Returns without doing anything for a null track, an empty track or a track without an
        /// outer area. Otherwise it widens a too-thin area, applies the only-one-track rule and
        /// shows the map, then either centers the map or just runs the callback.
        /// </summary>
        private void CenterTrack(TrackViewModel track, bool needToCenter, Action callback = null, bool isLastTrack = false)
        {
            if (track == null)
            {
                return;
            }

            if (track.IsEmpty)
            {
                return;
            }

            var outerArea = track.OuterArea;
            if (!outerArea.HasValue)
            {
                return;
            }

            var northLatitude = outerArea.Value.NorthLatitude;
            var southLatitude = outerArea.Value.SouthLatitude;
            var westLongitude = outerArea.Value.WestLongitude;
            var eastLongitude = outerArea.Value.EastLongitude;

            //дополнние площади для того чтобы хотя бы по одному Longitude и Latitude была бы протяженность 0,0001
            if (northLatitude - southLatitude <= 0.0001)
            {
                northLatitude += 0.0001;
                southLatitude -= 0.0001;
            }
            if (eastLongitude - westLongitude <= 0.0001)
            {
                eastLongitude += 0.0001;
                westLongitude -= 0.0001;
            }
            outerArea = new Infrastructure.Geo.Area(northLatitude, westLongitude, southLatitude, eastLongitude);

            // In only-one-track mode, centering the item at index 0 hides every other item. The
            // hiding is queued on the UI thread.
            if (_showOnlyOneTrack && isLastTrack)
            {
                var controller = _controller;
                if (controller != null)
                {
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        foreach (var item in controller.Tracks)
                        {
                            if (item.RequestId == track.RequestId)
                            {
                                continue; 
                            }

                            item.IsVisible = false;
                        }
                    });
                }
            }

            // With needToCenter false and no callback, only ShowMap takes effect. With a callback,
            // the callback is handed to ChangeViewArea or, when not centering, called directly.
            MapsController.Instance.ShowMap(() =>
            {
                ThreadExtensions.BeginInvokeInUiThread(() => // Нужно таким образом передавать информацию 
                {
                    if (needToCenter)
                    {
                        MapsController.Instance.ChangeViewArea(outerArea.Value, callback);
                    }
                    // Анимация перехода только раз. При повторной настройке карт логику меняем (не меняем карту) (Центрирование карты только раз при добавлении на карту)
                    else if (callback != null)
                    {
                        callback();
                    }
                });
            });
        }

        /// <summary>
        /// Shorthand that always centers the map.
        /// </summary>
        private void CenterTrack(TrackViewModel track, Action callback = null, bool isLastTrack = false)
        {
            CenterTrack(track, true, callback, isLastTrack);
        }

        /// <summary>
        /// Resolves any TrackViewModel to the controller's own item by RequestId. When nothing
        /// matches, the item overload receives null and returns.
        /// </summary>
        private void RemoveTrack(TrackViewModel track)
        {
            RemoveTrack(_controller.Tracks.FirstOrDefault(t => t.RequestId.Equals(track.RequestId)));
        }

        /// <summary>
        /// Order: model charts are dropped, the layer graphics removed, the handlers detached, the
        /// item marked cancelled and then removed. When the list becomes empty, the controller is
        /// closed and the model clears all tracks instead of receiving UserRemoveTrack.
        /// </summary>
        private void RemoveTrack(TracksControllerItemViewModel track)
        {
            if (track == null)
            {
                return;
            }

            if (track.ChartsRequest != null)
            {
                TracksModel.Instance.RemoveCharts(track.ChartsRequest);
            }

            if (_layer != null)
            {
                _layer.RemoveTrack(track);
            }

            track.PlayerStarted -= OnControllerTrackPlayerStarted;
            track.PlayerResumed -= OnControllerTrackPlayerResumed;
            track.PlayerStopped -= OnControllerTrackPlayerStopped;
            track.GraphicsVisibilityChanged -= OnControllerTrackGraphicsVisibilityChanged;

            track.IsCancelled = true;
            _controller.Tracks.Remove(track);

            if (_controller.Tracks.Count == 0)
            {
                CloseController();
                TracksModel.Instance.RemoveAllTracks();
                return;
            }

            TracksModel.Instance.UserRemoveTrack(track);
        }

        #endregion

        #region IPlugin interface implementation

        /// <summary>
        /// Registers only the settings handler and the module's settings descriptions. The runtime
        /// objects are built in Start.
        /// </summary>
        public void Plug()
        {
            SettingsController.Instance.RegisterChangeHandler<ViewSetting>(OnViewSettingChanged);

            // The module's own settings: track drawing and the speed colour templates.
            SettingsController.Instance.RegisterSettingsInfo(new TrackDrawSettingInfo());
            SettingsController.Instance.RegisterSettingsInfo(new TrackColorTemplatesSettingInfo());
        }

        /// <summary>
        /// Undoes Plug, unregistering the settings descriptions by their ids.
        /// </summary>
        public void UnPlug()
        {
            SettingsController.Instance.UnregisterChangeHandler<ViewSetting>(OnViewSettingChanged);

            SettingsController.Instance.UnregisterSettingsInfo(TrackDrawSetting.Id);
            SettingsController.Instance.UnregisterSettingsInfo(TrackColorTemplatesSetting.Id);
        }

        /// <summary>
        /// Only the first unit group is used. Each track's playback is stopped and its Unit rebound
        /// to the unit with the same id in that group, or to null if the group has none.
        /// </summary>
        private void OnUnitsLoaded(UnitGroupViewModel[] unitGroups)
        {
            if (_controller == null)
            {
                return;
            }

            if (unitGroups == null || unitGroups.Length == 0)
            {
                LogManager.ExceptionLog.Error("Units has not been loaded.");
                return;
            }

            var selectedGroup = unitGroups.FirstOrDefault();
            if (selectedGroup == null)
            {
                return;
            }

            foreach (var track in _controller.Tracks)
            {
                track.Stop();
                track.Unit = selectedGroup.Units.FirstOrDefault(unit => unit != null && unit.UnitId.Equals(track.Unit.UnitId));
            }
        }

        /// <summary>
        /// The layer is created and registered first and the controller built before the model
        /// events are subscribed, because the handlers for those events use both.
        /// </summary>
        public void Start()
        {
            _layer = new TracksLayer();
            _layer.TrackAnimationPositionChanged += OnLayerTrackAnimationPositionChanged;
            MapsController.Instance.RegisterLayer(_layer);

            // Blocks until the capabilities arrive, since _showOnlyOneTrack must be known before
            // tracks are centered.
            var limitations = GetLimitationsSync();
            // Both flags are compared with == true, so a null value counts as false.
            _showOnlyOneTrack = limitations.UseClientLimitations == true && limitations.ShowOnlyOneTrack == true;

            _controller = new TracksControllerViewModel();
            _controller.TrackCentering += OnControllerTrackCentering;
            _controller.TrackRemoving += OnControllerTrackRemoving;
            _controller.TrackCancelling += OnControllerTrackCancelling;
            _controller.Closed += OnControllerClosedByUser;

            InitLauncherButton();

            _controllerView = new TracksControllerView {Model = _controller};
            UnitsModel.Instance.GetUnitGroups(OnUnitsLoaded);

            // Settings arrive through a callback, so _viewSettings can still be null when the
            // first tracks are added.
            SettingsController.Instance.GetSettings<ViewSetting>(viewSettings =>
            {
                _viewSettings = viewSettings;
            });

            TracksModel.Instance.TrackShowLoadingEvent += OnTrackShowLoading;
            TracksModel.Instance.TrackShowLoadedEvent += OnTrackShowLoaded;
            TracksModel.Instance.TrackRemoveRequestEvent += OnTrackRemove;
            TracksModel.Instance.TrackRemoveAllRequestEvent += OnTrackRemoveAll;

            TracksModel.Instance.TrackPositionChangedEvent += OnPlayingTrackPositionChanged;

            ScoutServerConnection.Instance.ConnectionStateChanged += OnConnectionStateChanged;
        }

        /// <summary>
        /// Model and connection subscriptions are removed first so no new track work is queued.
        /// Then the layer is cleared and closed, the controller emptied and closed, and finally the
        /// controller and view fields are cleared.
        /// </summary>
        public void Stop()
        {
            TracksModel.Instance.TrackShowLoadingEvent -= OnTrackShowLoading;
            TracksModel.Instance.TrackShowLoadedEvent -= OnTrackShowLoaded;
            TracksModel.Instance.TrackRemoveRequestEvent -= OnTrackRemove;
            TracksModel.Instance.TrackRemoveAllRequestEvent -= OnTrackRemoveAll;
            TracksModel.Instance.TrackPositionChangedEvent -= OnPlayingTrackPositionChanged;
            ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;

            UnInitLauncherButton();

            _layer.TrackAnimationPositionChanged -= OnLayerTrackAnimationPositionChanged;
            _layer.Clear();
            _layer.Close();

            if (_controller != null)
            {
                _controller.ClearAll();
                
                CloseController();

                _controller.TrackCentering -= OnControllerTrackCentering;
                _controller.TrackRemoving -= OnControllerTrackRemoving;
                _controller.TrackCancelling -= OnControllerTrackCancelling;
                _controller.Closed -= OnControllerClosedByUser;

                _controller = null;
            }

            if (_controllerView != null)
            {
                _controllerView.Model = null;
                _controllerView = null;
            }

            // _layer is unregistered from the map but the field is not cleared.
            if (_layer != null)
            {
                MapsController.Instance.UnregisterLayer(_layer);
            }
        }

        /// <summary>
        /// Waits on the asynchronous capabilities call through Result and wraps the result in a
        /// limitations view.
        /// </summary>
        private static ClientLimitationMetadataView GetLimitationsSync()
        {
            var capabilities = CapabilityModel.Instance.GetCapabilitiesAsync(ClientLimitationMetadataView.Key).Result;
            return new ClientLimitationMetadataView(capabilities);
        }

        #endregion
    }
}
