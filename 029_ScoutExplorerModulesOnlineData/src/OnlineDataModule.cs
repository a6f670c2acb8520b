using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps;
using Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings;
using Scout.Explorer.Modules.OnlineData.ColumnsEditor.UnitGroups;
using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
using Scout.Explorer.Modules.Units.Layer;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Explorer.Launcher;
using Scout.Infrastructure.Client.Explorer.OnlineDataExtension;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Plugins;
using Scout.Platform.Library.Collections;
using Scout.Platform.Metadata.ClientLimitations;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.OnlineData;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Settings;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Map.Client;
using DriverOnlineData = Scout.Plugins.Core.Client.OnlineData.DriverOnlineData;

namespace Scout.Explorer.Modules.OnlineData
{
    /// <summary>
    /// Plugin behind the online-data dock and the units layer (CoreModule plugs and starts it).
    /// Plug registers the grid presets and settings; Start builds the dock, the launcher button and
    /// the layer, loads the grid profiles and then the unit groups and requests their online data,
    /// by hand or every update period of the selected group; Stop undoes that.
    /// </summary>
    public class OnlineDataModule : IPlugin
    {
        private OnlineDataViewModel _viewModel;
        private OnlineDataView _view;
        private UnitsLayer _layer;
        private UnitsVisibilitySelector _unitsVisibilitySelector;
        private LauncherToggleButton _launcherButton;
        private DispatcherTimer _updateTimer;

        // 1 while a request is running, so timer ticks do not stack requests on a slow server.
        private int _isRequesting;

        #region IPlugin interface implementation

        public void Plug()
        {
            // The dispatcher and diagnostics presets, which a new grid profiles setting starts with,
            // in this order: registered once, so a logout and login does not register them again
            // in another order.
            GridProfilesProvidersController.Instance.RegisterProvider(new GridDispatcherProfileProvider());
            GridProfilesProvidersController.Instance.RegisterProvider(new GridDiagnosticsProfileProvider());
            SettingsController.Instance.RegisterSettingsInfo(new GridProfilesSettingInfo());
            SettingsController.Instance.RegisterSettingsInfo(new OnlineDataSettingInfo());
            SettingsController.Instance.RegisterSettingsInfo(new UnitGroupSourceSettingInfo());
        }

        public void UnPlug()
        {
            GridProfilesProvidersController.Instance.UnregisterProvider(GridProfileIds.DispatcherProfileId);
            GridProfilesProvidersController.Instance.UnregisterProvider(GridProfileIds.DiagnosticsProfileId);
            SettingsController.Instance.UnregisterSettingsInfo(new GridProfilesSettingInfo().SettingId);
            SettingsController.Instance.UnregisterSettingsInfo(new OnlineDataSettingInfo().SettingId);
            SettingsController.Instance.UnregisterSettingsInfo(new UnitGroupSourceSettingInfo().SettingId);
        }

        public void Start()
        {
            // The capabilities are read blocking: the track period limit is needed before the view
            // model is built.
            var limitations = new ClientLimitationMetadataView(CapabilityModel.Instance.GetCapabilitiesAsync(ClientLimitationMetadataView.Key).Result);
            int? maxTrackDays = limitations.UseClientLimitations == true ? limitations.MaxTrackDurationDays : null;

            _viewModel = new OnlineDataViewModel(maxTrackDays, ScopesModel.Instance.IsXl == true);
            _viewModel.ManualUpdateRequested += OnManualUpdateRequested;
            _viewModel.FilterChanged += OnFilterChanged;
            _viewModel.ShowAllFilteredUnitsRequested += OnShowAllFilteredUnitsRequested;
            _viewModel.TrackRequested += OnTrackRequested;
            _viewModel.ClearAllTracksRequested += OnClearAllTracksRequested;
            _viewModel.Closed += OnViewClosedByUser;
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            _viewModel.UnitOpenned += OnUnitOpenned;

            // Buttons other plugins put on the panel, now and whenever they change.
            _viewModel.UpdateExtensionButtons(OnlineDataExtensionViewController.Instance.GetAllButtons());
            OnlineDataExtensionViewController.Instance.ButtonsChanged += OnExtensionButtonsChanged;

            _view = new OnlineDataView { Model = _viewModel };

            // The statuses' times and colours and the view options the rows are drawn with.
            SettingsController.Instance.GetSettings<OnlineDataSetting>(setting => ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (_viewModel != null)
                {
                    _viewModel.OnlineDataSetting = setting;
                    _viewModel.RefreshRowHighlight();
                }
            }));
            SettingsController.Instance.GetSettings<ViewSetting>(setting => ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (_viewModel != null)
                {
                    _viewModel.ViewSettings = setting;
                }
            }));

            _layer = new UnitsLayer();
            _layer.UnitSelected += OnLayerUnitSelected;
            MapsController.Instance.RegisterLayer(_layer);

            // The map toolbar's choice of which units the layer shows.
            _unitsVisibilitySelector = new UnitsVisibilitySelector { Model = _viewModel };
            MapsController.Instance.RegisterToolbarItem(_unitsVisibilitySelector);

            InitLauncherButton();

            _updateTimer = new DispatcherTimer();
            _updateTimer.Tick += OnUpdateTimerTick;

            // The grid is built once the user's profiles have come: selecting a group saves the
            // profiles setting, so a grid built before would store the presets over them.
            SettingsController.Instance.GetSettings<GridProfilesSetting>(gridProfilesSetting =>
            {
                if (_viewModel == null)
                {
                    return;
                }

                _viewModel.GridProfilesSetting = gridProfilesSetting;
                UnitsModel.Instance.GetUnitGroups(groups => ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    if (_viewModel == null)
                    {
                        return;
                    }

                    // Init selects the stored group, and the selection change requests its online
                    // data.
                    _viewModel.Init(groups, gridProfilesSetting.SelectedGroupId);
                    OpenView();
                    RestartTimer();
                }));
            });
        }

        /// <summary>
        /// The timer and the view model events go first, so no request is started while the
        /// layer and the dock are torn down.
        /// </summary>
        public void Stop()
        {
            if (_updateTimer != null)
            {
                _updateTimer.Stop();
                _updateTimer.Tick -= OnUpdateTimerTick;
                _updateTimer = null;
            }

            if (_viewModel != null)
            {
                _viewModel.ManualUpdateRequested -= OnManualUpdateRequested;
                _viewModel.FilterChanged -= OnFilterChanged;
                _viewModel.ShowAllFilteredUnitsRequested -= OnShowAllFilteredUnitsRequested;
                _viewModel.TrackRequested -= OnTrackRequested;
                _viewModel.ClearAllTracksRequested -= OnClearAllTracksRequested;
                _viewModel.Closed -= OnViewClosedByUser;
                _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                _viewModel.UnitOpenned -= OnUnitOpenned;
                OnlineDataExtensionViewController.Instance.ButtonsChanged -= OnExtensionButtonsChanged;

                CloseView();
                _viewModel.Clear();
                _viewModel = null;
            }

            UnInitLauncherButton();

            if (_unitsVisibilitySelector != null)
            {
                MapsController.Instance.UnRegisterToolbarItem(_unitsVisibilitySelector);
                _unitsVisibilitySelector.Model = null;
                _unitsVisibilitySelector = null;
            }

            if (_layer != null)
            {
                _layer.UnitSelected -= OnLayerUnitSelected;
                _layer.Clear();
                MapsController.Instance.UnregisterLayer(_layer);
                _layer = null;
            }

            if (_view != null)
            {
                _view.Model = null;
                _view = null;
            }
        }

        #endregion

        #region Launcher and dock

        private void InitLauncherButton()
        {
            UnInitLauncherButton();

            _launcherButton = new LauncherToggleButton(new Uri(ResourceUri.OnlineDataIconUri, UriKind.Relative), 0, Properties.Resources.Launcher_OnlineDataCommand);
            _launcherButton.Checked += OnLauncherButtonChecked;
            _launcherButton.Unchecked += OnLauncherButtonUnchecked;

            ViewController.Instance.RegisterLauncherItem(_launcherButton);
        }

        private void UnInitLauncherButton()
        {
            if (_launcherButton == null)
            {
                return;
            }

            _launcherButton.Checked -= OnLauncherButtonChecked;
            _launcherButton.Unchecked -= OnLauncherButtonUnchecked;

            ViewController.Instance.UnRegisterLauncherItem(_launcherButton);
            _launcherButton = null;
        }

        private void OnLauncherButtonChecked(object sender, EventArgs e)
        {
            OpenView();
        }

        private void OnLauncherButtonUnchecked(object sender, EventArgs e)
        {
            CloseView();
        }

        private void OpenView()
        {
            if (!_viewModel.IsVisible)
            {
                ViewController.Instance.Dock(_viewModel, _view, DockingPlace.Bottom);
                ViewController.Instance.Activate(_viewModel);
            }

            _viewModel.IsVisible = true;
            if (_launcherButton != null)
            {
                _launcherButton.IsChecked = true;
            }
        }

        private void CloseView()
        {
            if (_viewModel.IsVisible)
            {
                ViewController.Instance.Undock(_viewModel);
            }

            OnViewClosed();
        }

        private void OnViewClosed()
        {
            _viewModel.IsVisible = false;
            if (_launcherButton != null)
            {
                _launcherButton.IsChecked = false;
            }
        }

        private void OnViewClosedByUser(object sender, EventArgs e)
        {
            OnViewClosed();
        }

        #endregion

        #region Online data

        /// <summary>
        /// The selected group's update period drives the timer; a null or zero period means
        /// manual updates only.
        /// </summary>
        private void RestartTimer()
        {
            if (_updateTimer == null)
            {
                return;
            }

            _updateTimer.Stop();
            var period = _viewModel?.SelectedUpdateMode?.UpdatePeriod;
            if (period.HasValue && period.Value > TimeSpan.Zero)
            {
                _updateTimer.Interval = period.Value;
                _updateTimer.Start();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OnlineDataViewModel.SelectedUpdateMode))
            {
                RestartTimer();
            }
            else if (e.PropertyName == nameof(OnlineDataViewModel.SelectedGroup))
            {
                RequestOnlineData();
            }
        }

        private void OnUpdateTimerTick(object sender, EventArgs e)
        {
            RequestOnlineData();
        }

        private void OnManualUpdateRequested(object sender, EventArgs e)
        {
            RequestOnlineData();
        }

        /// <summary>
        /// Requests the online data of the selected group's units with the sensors of the grid's
        /// sensor columns, then hands it to the grid and the visible units to the layer.
        /// </summary>
        private void RequestOnlineData()
        {
            var group = _viewModel?.SelectedGroup;
            if (group?.Units == null)
            {
                return;
            }

            if (System.Threading.Interlocked.Exchange(ref _isRequesting, 1) == 1)
            {
                return;
            }

            var units = new Dictionary<int, UnitViewModel>();
            foreach (var unit in group.Units.Where(u => u != null))
            {
                units[unit.UnitId] = unit;
            }

            var sensors = (_viewModel.CurrentGridProfile?.SelectedColumns ?? Enumerable.Empty<GridColumnOptionsViewModel>())
                .Where(c => c != null && c.IsSensorColumn)
                .Select(c => new SensorDefinition(c.SensorType, (ushort)c.SensorNumber))
                .Distinct()
                .ToArray();

            var request = new UnitOnlineDataRequest(new ReadOnlyList<int>(units.Keys.ToArray()), true, true, true, true, true, new ReadOnlyList<SensorDefinition>(sensors));
            OnlineDataModel.Instance.RequestUnitOnlineData(request).ContinueWith(task =>
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    _isRequesting = 0;
                    var response = task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? task.Result : null;
                    if (_viewModel == null)
                    {
                        return;
                    }

                    _viewModel.IsAppServerAvailable = response != null && response.IsSuccess;
                    if (response?.Data == null)
                    {
                        return;
                    }

                    var onlineData = new List<UnitOnlineData>(response.Data.Count);
                    foreach (var dto in response.Data)
                    {
                        if (dto != null && units.TryGetValue(dto.UnitId, out var unit))
                        {
                            onlineData.Add(new UnitOnlineData
                            {
                                Unit = unit,
                                Address = dto.Address,
                                ConnectionDateTime = dto.ConnectionTime,
                                LastMessageTime = dto.LastMessageTime,
                                NavigationTime = dto.NavigationTime,
                                TotalMessages = dto.TotalMessageCount,
                                CurrentNavigation = dto.CurrentNavigation,
                                LastValidNavigation = dto.LastValidNavigation,
                                IsCurrentNavigationValid = dto.IsCurrentNavigationValid,
                                SensorValues = dto.SensorValues,
                                DriverOnlineData = dto.Driver == null ? null : new DriverOnlineData
                                {
                                    IsDriverCorrect = dto.Driver.IsDriverCorrect,
                                    FirstName = dto.Driver.FirstName,
                                    LastName = dto.Driver.LastName,
                                    PatronimicName = dto.Driver.PatronymicName,
                                    Token = dto.Driver.Token
                                }
                            });
                        }
                    }

                    _viewModel.UpdateOnlineData(new ReadOnlyList<UnitOnlineData>(onlineData));
                    _viewModel.UpdateUnitsStatus();
                    UpdateLayer();
                });
            });
        }

        private void UpdateLayer()
        {
            var units = _viewModel?.SelectedGroup?.Units;
            _layer?.UpdateUnits(units == null ? new List<UnitViewModel>() : units.Where(u => u != null && u.IsVisible).ToList());
        }

        private void OnFilterChanged(object sender, EventArgs e)
        {
            UpdateLayer();
        }

        private void OnLayerUnitSelected(object sender, UnitEventArgs e)
        {
            var unit = _viewModel?.SelectedGroup?.Units.FirstOrDefault(u => u != null && e?.Unit != null && u.UnitId == e.Unit.UnitId);
            if (unit != null)
            {
                unit.IsSelected = true;
            }
        }

        /// <summary>
        /// Moves the map to the area that holds every visible unit with a known location.
        /// </summary>
        private void OnShowAllFilteredUnitsRequested(object sender, EventArgs e)
        {
            var locations = (_viewModel?.SelectedGroup?.Units ?? Enumerable.Empty<UnitViewModel>())
                .Where(u => u != null && u.IsVisible && u.Location.HasValue)
                .Select(u => u.Location.Value)
                .ToArray();
            if (locations.Length == 0)
            {
                return;
            }

            var area = new Area(locations.Max(l => l.Latitude), locations.Min(l => l.Longitude), locations.Min(l => l.Latitude), locations.Max(l => l.Longitude));
            MapsController.Instance.ShowMap(() => ThreadExtensions.BeginInvokeInUiThread(() => MapsController.Instance.ChangeViewArea(area, null)));
        }

        /// <summary>
        /// A unit opened from the grid is centred on the map.
        /// </summary>
        private void OnUnitOpenned(object sender, EventArgs e)
        {
            var location = _viewModel?.SelectedUnit?.Location;
            if (location == null)
            {
                return;
            }

            MapsController.Instance.ShowMap(() => ThreadExtensions.BeginInvokeInUiThread(() => MapsController.Instance.SetMapCenter(location.Value)));
        }

        private void OnExtensionButtonsChanged(object sender, EventArgs e)
        {
            ThreadExtensions.BeginInvokeInUiThread(() => _viewModel?.UpdateExtensionButtons(OnlineDataExtensionViewController.Instance.GetAllButtons()));
        }

        #endregion

        #region Tracks

        private void OnTrackRequested(object sender, TrackRequestEventArgs e)
        {
            if (e?.Unit == null)
            {
                return;
            }

            TracksModel.Instance.RequestTrack(e.Unit, e.Period, true, e.Customization);
        }

        private void OnClearAllTracksRequested(object sender, EventArgs e)
        {
            TracksModel.Instance.RemoveAllTracks();
        }

        #endregion
    }
}
