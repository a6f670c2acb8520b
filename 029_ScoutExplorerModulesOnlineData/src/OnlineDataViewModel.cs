/*
 * Backs the online data grid panel by keeping the unit groups, the selected group and unit, the
 * map visibility mode, per-group auto-update intervals and the period that drives the track
 * requester. Init rebuilds the groups from server data. Setting SelectedGroup then runs
 * OnSelectedGroupChanged, which remaps grid columns through UpdateGrid, picks an update mode from
 * AutoUpdateSettings and saves the selected group id. UpdateOnlineData merges incoming navigation,
 * power, driver and sensor data into the unit view models, and UpdateUnitsStatus turns the time
 * since each unit's last message into an online, delay or offline state. Both methods lock
 * _unitsLocker. The period setters and UpdateTimeRange keep their own begin and end fields in step
 * with QuickRequester, whose range also feeds chart requests and the context passed to extension
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Scout.Explorer.Modules.OnlineData.ColumnsEditor;
using Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps;
using Scout.Explorer.Modules.OnlineData.ColumnsEditor.OnlineDataSettings;
using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
using Scout.Explorer.Modules.OnlineData.OnlineDataExtension;
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Explorer.Modules.OnlineData.TracksAndReports;
using Scout.Explorer.Modules.OnlineData.UnitNotes;
using Scout.Explorer.Modules.Units.UnitGroups;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Converters;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Explorer.OnlineDataExtension;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.OnlineData;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Power;
using Scout.Plugins.Core.Client.Settings;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.UnitGroupSources;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client;
using SettingsController = Scout.Infrastructure.Client.Settings.SettingsController;
using ColorConverter = Scout.Infrastructure.Client.Converters.ColorConverter;

namespace Scout.Explorer.Modules.OnlineData
{
    /// <summary>
    /// Модель представления панели онлайновой таблицы.
    /// </summary>
    public class OnlineDataViewModel : ViewModelBase, IDockable
    {
        private bool _isVisible;
        private bool _isAppServerAvailable;
        private readonly DropDownMenuViewModel _dropDownMenuViewModel;
        /// <summary>
        /// One sensor instance per sensor type, filled in the constructor and used to format sensor
        /// column values; types whose creation threw or returned null are absent, and their values
        /// fall back to ToString.
        /// </summary>
        private readonly Dictionary<SensorType, Sensor> _sensors;
        /// <summary>
        /// Group id passed to Init; UpdateGrid falls back to it while no group is selected yet.
        /// </summary>
        private Guid? _initialSelectedGroupId;

        /// <summary>
        /// Interval Init gives a group that has no stored setting when the user is not an admin.
        /// </summary>
        private readonly TimeSpan _defaultOnlineDataRequestInterval = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Lower bound Init clamps stored intervals to; for example a stored 5 seconds becomes 10
        /// seconds.
        /// </summary>
        private readonly TimeSpan _minOnlineDataRequestInterval = TimeSpan.FromSeconds(10);

        private readonly ObservableCollection<OnlineDataUpdateModeViewModel> _availableUpdateModes;
        /// <summary>
        /// Read once in the constructor from the current account; false when there is no account
        /// info.
        /// </summary>
        private readonly bool _isXlFunctionalityEnabled;

        /// <summary>
        /// True only when the account has extended mode and the constructor received
        /// isXlConfiguration set to true.
        /// </summary>
        private readonly bool _canBuildComputedCharts;

        /// <summary>
        /// Признак видимости панели.
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _isVisible = value;
        }

        /// <summary>
        /// Доступность AppServer-а.
        /// </summary>
        public bool IsAppServerAvailable
        {
            get => _isAppServerAvailable;
            set => _isAppServerAvailable = value;
        }

        /// <summary>
        /// Данные для выпадающего меню.
        /// </summary>
        public DropDownMenuViewModel DropDownMenuViewModel => _dropDownMenuViewModel;

        /// <summary>
        /// Коллекция с доступными вариантами режима автообновления.
        /// </summary>
        public ObservableCollection<OnlineDataUpdateModeViewModel> AvailableUpdateModes => _availableUpdateModes;

        /// <summary>
        /// Признак доступности функционального редактирования режима обновления.
        /// </summary>
        public bool IsUpdateModeEditingPermitted => false;

        /// <summary>
        /// Признак доступности функционального сохранения режима обновления.
        /// </summary>
        public bool IsUpdateModeSavingPermitted => false;

        private bool _isDispatcherMode;

        /// <summary>
        /// Режим диспетчера
        /// </summary>
        public bool IsDispatcherMode
        {
            get => _isDispatcherMode;
            set
            {
                _isDispatcherMode = value;
                RaisePropertyChanged(nameof(IsDispatcherMode));
            }
        }

        /// <summary>
        /// Признак активированного режима расширенной функциональности.
        /// </summary>
        public bool IsExtendedFunctionalityModeEnabled => _isXlFunctionalityEnabled;

        /// <summary>
        /// Признак того, что доступен режим автоматического формирования графиков по СОДу
        /// </summary>
        public bool CanBuildComputedCharts => _canBuildComputedCharts;

        private OnlineDataUpdateModeViewModel _selectedUpdateMode;

        /// <summary>
        /// Выбранный вариант режима автообновления.
        /// </summary>
        public OnlineDataUpdateModeViewModel SelectedUpdateMode
        {
            get => _selectedUpdateMode;
            set
            {
                _selectedUpdateMode = value;
                RaisePropertyChanged(nameof(SelectedUpdateMode));
                // There is no equality check here, so assigning the same mode again still stores
                // the interval for the group and redraws the tooltip and icon.
                OnSelectedUpdateModeChanged(value);
            }
        }

        private string _updateModeToolTip;

        /// <summary>
        /// Подсказка для иконки режима автообновления.
        /// </summary>
        public string UpdateModeToolTip
        {
            get => _updateModeToolTip;
            set
            {
                _updateModeToolTip = value;
                RaisePropertyChanged(nameof(UpdateModeToolTip));
            }
        }

        private ImageSource _updateModeIcon;

        /// <summary>
        /// Иконка режима автообновления.
        /// </summary>
        public ImageSource UpdateModeIcon
        {
            get => _updateModeIcon;
            set
            {
                _updateModeIcon = value;
                RaisePropertyChanged(nameof(UpdateModeIcon));
            }
        }

        /// <summary>
        /// Событие, вызываемое при запросе внепланового обновления на сервере слежения.
        /// </summary>
        public event EventHandler ManualUpdateRequested;

        /// <summary>
        /// The order of steps matters: QuickRequester is created before DayPeriod and the other
        /// period setters run, because those setters write straight into it.
        /// maxTrackDurationLimitDays is passed on to QuickRequester unchanged.
        /// </summary>
        public OnlineDataViewModel(int? maxTrackDurationLimitDays, bool isXlConfiguration = false)
        {
            // The first entry has a null period, which means auto-update is off; the others poll
            // every 10, 20, 30 or 60 seconds. OnSelectedGroupChanged relies on this ascending
            // order when it maps a stored interval to a mode.
            var updateModes = new List<OnlineDataUpdateModeViewModel>
            {
                new OnlineDataUpdateModeViewModel(null, Resources.AutoUpdateMode_DisabledText),
                new OnlineDataUpdateModeViewModel(TimeSpan.FromSeconds(10), string.Format("{0} - {1} {2}", Resources.AutoUpdateMode_Enabled_Text, 10, Resources.AutoUpdateMode_Unit_SecondsText)),
                new OnlineDataUpdateModeViewModel(TimeSpan.FromSeconds(20), string.Format("{0} - {1} {2}", Resources.AutoUpdateMode_Enabled_Text, 20, Resources.AutoUpdateMode_Unit_SecondsText)),
                new OnlineDataUpdateModeViewModel(TimeSpan.FromSeconds(30), string.Format("{0} - {1} {2}", Resources.AutoUpdateMode_Enabled_Text, 30, Resources.AutoUpdateMode_Unit_SecondsText)),
                new OnlineDataUpdateModeViewModel(TimeSpan.FromSeconds(60), string.Format("{0} - {1} {2}", Resources.AutoUpdateMode_Enabled_Text, 60, Resources.AutoUpdateMode_Unit_SecondsText)),
            };
            _availableUpdateModes = new ObservableCollection<OnlineDataUpdateModeViewModel>(updateModes);

            ManualUpdateCommand = new DelegateCommand(ManualUpdate, CanManualUpdate);
            ShowAllFilteredUnitsCommand = new DelegateCommand(ShowAllFilteredUnitsCommandExecute);
            BuildTodayTrackCommand = new DelegateCommand(BuildTodayTrackCommandExecute, ContextMenuCommandCanExecute);
            ChangeTrackingCommand = new DelegateCommand(ChangeTracking, ContextMenuCommandCanExecute);
            ShowUnitNotesCommand = new DelegateCommand(ShowUnitNotes, ContextMenuCommandCanExecute);
            ShowUnitSettingsCommand = new DelegateCommand(ShowUnitSettings, ContextMenuCommandCanExecute);
            ShowColumnsEditorCommand = new DelegateCommand(ShowColumnsEditorCommandExecute);
            SelectPeriodTypeCommand = new DelegateCommand<string>(SelectPeriodType);
            // The chart commands only need a selected unit, while the context-menu commands above
            // also require the app server to be available.
            BuildChartsRawCommand = new DelegateCommand(BuildChartsRaw, () => SelectedUnit != null);
            BuildChartsComputedCommand = new DelegateCommand(BuildChartsComputed, () => SelectedUnit != null);
            _unitsLocker = new object();
            UnitGroups = new ObservableCollection<UnitGroupViewModel>();

            _quickRequester = new QuickRequesterViewModel(maxTrackDurationLimitDays);
            // QuickRequester events are re-raised by this view model with the selected unit added,
            // or are used to refresh the period and the button context.
            QuickRequester.ClearAllTracksRequested += TracksRequesterClearAllTracksRequested;
            QuickRequester.PreviewTrackRequested += QuickRequesterPreviewTrackRequested;
            QuickRequester.TrackRequested += TracksRequesterTrackRequested;
            QuickRequester.DateTimeRangeChanged += TracksRequesterDateTimeRangeChanged;
            UnitsVisibilities = new ObservableCollection<UnitsVisibilityViewModel>
            {
                CreateUnitsVisibilityItem(UnitVisibilityType.Nothing, "Hide.png", Resources.DataGrid_UnitsVisibilityNothing, "HideS.png"),
                CreateUnitsVisibilityItem(UnitVisibilityType.Selected, "Selected.png", Resources.DataGrid_UnitsVisibilitySelected, "SelectedS.png"),
                CreateUnitsVisibilityItem(UnitVisibilityType.All, "Show.png", Resources.DataGrid_UnitsVisibilityAll, "ShowS.png"),
            };

            _sensors = new Dictionary<SensorType, Sensor>();
            // GetSensors returning null is treated as an empty list. A sensor that throws is
            // logged and skipped, so one bad sensor type does not stop the panel from being built.
            foreach (SensorInfo sensorInfo in SensorManager.Instance.GetSensors() ?? new SensorInfo[0])
            {
                if (sensorInfo != null)
                {
                    try
                    {
                        Sensor sensor = SensorManager.Instance.CreateSensor(sensorInfo.SensorType, 0);
                        if (sensor == null)
                            continue;
                        _sensors[sensorInfo.SensorType] = sensor;
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog?.Exception(ErrorLevel.Major, "Exception while creating Sensor", ex);
                    }
                }
            }

            // Maps each quick period type to a function that returns its range. A null function
            // sends UpdateTimeRange into its Day or Custom branch instead.
            _existingPeriods = PeriodHelper.GetExistingPeiods();

            SelectedPeriodTitle = new PeriodTitleViewModel();

            var date = DateTimeHelper.Now.Date;

            // DayPeriod sets QuickPeriodType to Day, and each Custom setter below switches it to
            // Custom, which reruns UpdateTimeRange. The constructor therefore ends in Custom mode
            // with today's range, and the title is then overwritten by the caption of the first
            // period type.
            DayPeriod = date;
            BeginDateTime = date;
            // The end is the last second of the day: midnight plus one day minus one second gives
            // 23:59:59 of the same date.
            EndDateTime = date.AddDays(1).AddSeconds(-1);
            CustomBeginDateTime = date;
            CustomEndDateTime = date.AddDays(1).AddSeconds(-1);

            SelectedPeriodTitle.Title = PeriodHelper.GetPeriodCaptionByType(_existingPeriods.Keys.FirstOrDefault());

            // The drop-down shares the same UnitGroups collection. Its SelectedGroup changes come
            // back into this view model through OnDropDownPropertyChanged.
            _dropDownMenuViewModel = new DropDownMenuViewModel(UnitGroups);
            _dropDownMenuViewModel.PropertyChanged += OnDropDownPropertyChanged;

            _isXlFunctionalityEnabled = ScopesModel.Instance.CurrentAccountInfo?.IsExtendedFunctionalityModeEnabled ?? false;
            _canBuildComputedCharts = IsExtendedFunctionalityModeEnabled && isXlConfiguration;
        }

        #region Units

        /// <summary>
        /// Коллекция визуальных моделей для отображения и редактирования видимости юнитов на карте.
        /// </summary>
        public ObservableCollection<UnitsVisibilityViewModel> UnitsVisibilities { get; set; }

        /// <summary>
        /// Коллекция отображаемых групп юнитов.
        /// </summary>
        public ObservableCollection<UnitGroupViewModel> UnitGroups { get; }

        private UnitGroupViewModel _selectedGroup;

        /// <summary>
        /// Признак выбранной группы юнитов.
        /// </summary>
        public UnitGroupViewModel SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                // The equality guard is also what stops recursion when UpdateGrid reassigns the
                // same group. OnSelectedGroupChanged runs only for a non-null group, but the
                // button context is refreshed even when the selection is cleared.
                if (_selectedGroup == value)
                    return;
                _selectedGroup = value;
                RaisePropertyChanged(nameof(SelectedGroup));

                if (SelectedGroup != null)
                {
                    OnSelectedGroupChanged(value);
                }
                UpdateOnlineDataButtonContext();
            }
        }

        private OnlineDataUnitViewModel _selectedUnit;

        /// <summary>
        /// Признак выбранного юнита.
        /// </summary>
        public OnlineDataUnitViewModel SelectedUnit
        {
            get => _selectedUnit;
            set
            {
                // The field is assigned before the new unit's IsSelected is set to true. When
                // UnitPropertyChanged assigns SelectedUnit again, it meets this guard and returns,
                // so there is no loop.
                if (_selectedUnit == value)
                    return;

                if (_selectedUnit != null)
                {
                    // In Selected visibility mode only the selected unit is shown on the map, so
                    // the unit losing the selection is hidden and the new one is shown below.
                    if (SelectedUnitVisibility?.UnitVisibilityType == UnitVisibilityType.Selected)
                        _selectedUnit.IsVisible = false;
                    _selectedUnit.IsSelected = false;
                }

                _selectedUnit = value;

                if (_selectedUnit != null)
                {
                    if (SelectedUnitVisibility?.UnitVisibilityType == UnitVisibilityType.Selected)
                        _selectedUnit.IsVisible = true;
                    _selectedUnit.IsSelected = true;
                }

                InvalidatesTrackRequesterCommands();

                RaisePropertyChanged(nameof(QuickRequester));
                InvalidateCommands();

                UpdateOnlineDataButtonContext();
            }
        }

        /// <summary>
        /// Обновить доступность команд для формирования треков.
        /// </summary>
        public void InvalidatesTrackRequesterCommands()
        {
            // Track building needs a selected view model that actually wraps a unit.
            QuickRequester.CanBuild = _selectedUnit?.Unit != null;
        }

        /// <summary>
        /// Re-evaluates CanExecute on every command after selection, update mode or group changes.
        /// </summary>
        private void InvalidateCommands()
        {
            ManualUpdateCommand.RaiseCanExecuteChanged();
            ShowAllFilteredUnitsCommand.RaiseCanExecuteChanged();
            BuildTodayTrackCommand.RaiseCanExecuteChanged();
            ChangeTrackingCommand.RaiseCanExecuteChanged();
            ShowUnitNotesCommand.RaiseCanExecuteChanged();
            ShowUnitSettingsCommand.RaiseCanExecuteChanged();
            ShowColumnsEditorCommand.RaiseCanExecuteChanged();
            SelectPeriodTypeCommand.RaiseCanExecuteChanged();
            BuildChartsRawCommand.RaiseCanExecuteChanged();
            BuildChartsComputedCommand.RaiseCanExecuteChanged();
        }

        private UnitsVisibilityViewModel _selectedUnitVisibility;

        /// <summary>
        /// Активная настройка видимости юнитов на карте.
        /// </summary>
        public UnitsVisibilityViewModel SelectedUnitVisibility
        {
            get => _selectedUnitVisibility;
            set
            {
                if (_selectedUnitVisibility == value)
                    return;
                _selectedUnitVisibility = value;
                // Visibility is applied before the change notification, so listeners see units
                // that already match the new mode.
                ApplyVisibilityForUnits();
                RaisePropertyChanged(nameof(SelectedUnitVisibility));
            }
        }

        /// <summary>
        /// Тип видимости для юнитов.
        /// </summary>
        public UnitVisibilityType SelectedUnitVisibilityType => _selectedUnitVisibility?.UnitVisibilityType ?? UnitVisibilityType.All;

        private void ManualUpdate()
        {
            ManualUpdateRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Manual refresh is allowed only when auto-update is off or has a zero period. For
        /// example, the disabled mode (null period) gives true, the 10-second mode gives false, and
        /// no mode at all gives false.
        /// </summary>
        private bool CanManualUpdate()
        {
            var updateMode = SelectedUpdateMode;
            if (updateMode == null)
                return false;
            if (updateMode.UpdatePeriod.HasValue)
                return updateMode.UpdatePeriod.Value == TimeSpan.Zero;
            return true;
        }

        /// <summary>
        /// Stores the mode's period for the selected group in AutoUpdateSettings when the entry is
        /// missing or different. It then updates the tooltip, shows the enabled icon whenever the
        /// mode has a period, and refreshes the commands. Nothing happens without a group or a
        /// mode.
        /// </summary>
        private void OnSelectedUpdateModeChanged(OnlineDataUpdateModeViewModel mode)
        {
            var group = SelectedGroup;
            if (group == null || mode == null)
                return;

            var autoUpdates = AutoUpdateSettings;
            if (autoUpdates != null && (!autoUpdates.TryGetValue(group.Id, out TimeSpan? interval) || interval != mode.UpdatePeriod))
            {
                autoUpdates[group.Id] = mode.UpdatePeriod;

                // Writing the intervals to persistent settings depends on
                // IsUpdateModeSavingPermitted; otherwise the change stays in memory only.
                if (IsUpdateModeSavingPermitted)
                {
                    // Rebuilds the stored group settings from the whole dictionary, so every
                    // group's interval is written and not only the one just changed.
                    var selects = new List<GridGroupSettings>(autoUpdates.Count);
                    foreach (var pair in autoUpdates)
                    {
                        selects.Add(new GridGroupSettings(pair.Key, pair.Value));
                    }
                    var setting = GridProfilesSetting;
                    if (setting != null)
                    {
                        setting.GroupSettings = selects.ToArray();
                        try
                        {
                            // A failed save is logged and the tooltip and icon are still updated.
                            SettingsController.Instance.SaveSettings(new ISetting[] { setting });
                        }
                        catch (Exception ex)
                        {
                            LogManager.ExceptionLog?.Exception(ErrorLevel.Major, "Exception while saving GridProfilesSetting", ex);
                        }
                    }
                }
            }

            UpdateModeToolTip = $"{Resources.AutoUpdateMode_Label}: {mode.Title}";
            var icon = mode.UpdatePeriod.HasValue ? "/Scout.Explorer.Modules.OnlineData;component/Icons/AutoUpdateEnabled.png" : "/Scout.Explorer.Modules.OnlineData;component/Icons/AutoUpdateDisabled.png";
            UpdateModeIcon = new BitmapImage(new Uri(icon, UriKind.Relative));

            InvalidateCommands();
        }

        /// <summary>
        /// UpdateGrid runs first so the sensor columns match the profile mapped to the new group.
        /// The update mode is then chosen from the stored interval, and finally the selected group
        /// id is saved.
        /// </summary>
        private void OnSelectedGroupChanged(UnitGroupViewModel @group)
        {
            UpdateGrid();

            RaiseFilterChanged();

            if (group == null)
                return;

            var autoUpdates = AutoUpdateSettings;
            if (autoUpdates != null)
            {
                // A missing entry leaves value null, which matches the disabled mode.
                autoUpdates.TryGetValue(group.Id, out TimeSpan? value);

                var modes = AvailableUpdateModes;
                if (modes != null)
                {
                    foreach (var mode in modes)
                    {
                        if (mode == null)
                            continue;

                        // Picks the first mode that is equal to the stored interval or longer than
                        // it. For example, a stored 15 seconds skips the disabled mode and the
                        // 10-second mode and selects 20 seconds; a stored 90 seconds matches
                        // nothing and keeps the current mode.
                        if (value != mode.UpdatePeriod && !(value.HasValue && mode.UpdatePeriod.HasValue && value < mode.UpdatePeriod))
                            continue;

                        SelectedUpdateMode = mode;
                        break;
                    }
                }
            }

            var setting = GridProfilesSetting;
            if (setting == null)
                return;

            // Remembered in the grid profile setting; a save failure is logged and does not stop
            // the command refresh.
            setting.SelectedGroupId = group.Id;

            try
            {
                SettingsController.Instance.SaveSettings(new ISetting[] { setting });
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog?.Exception(ErrorLevel.Major, "Exception while saving SelectedGroupId", ex);
            }

            InvalidateCommands();
        }

        /// <summary>
        /// Distinct is needed because Init puts the same unit view model instance into the All
        /// group and into every custom group that contains that unit. In Selected mode all other
        /// units are hidden and only SelectedUnit is shown.
        /// </summary>
        private void ApplyVisibilityForUnits()
        {
            if (SelectedUnitVisibility == null)
                return;

            switch (SelectedUnitVisibility.UnitVisibilityType)
            {
                case UnitVisibilityType.Nothing:
                    UnitGroups.SelectMany(group => group?.Units)
                        .Distinct()
                        .ToList()
                        .ForEach(unit =>
                        {
                            if (unit != null)
                                unit.IsVisible = false;
                        });
                    break;

                case UnitVisibilityType.Selected:
                    UnitGroups.SelectMany(group => group?.Units)
                        .Distinct()
                        .Where(unit => unit != SelectedUnit)
                        .ToList()
                        .ForEach(unit =>
                        {
                            if (unit != null)
                                unit.IsVisible = false;
                        });
                    if (SelectedUnit != null)
                        SelectedUnit.IsVisible = true;
                    break;

                case UnitVisibilityType.All:
                    UnitGroups.SelectMany(group => group?.Units)
                        .Distinct()
                        .ToList()
                        .ForEach(unit =>
                        {
                            if (unit != null)
                                unit.IsVisible = true;
                        });
                    break;
            }

            // The filter event is raised after every mode, so the grid re-filters against the new
            // IsVisible values.
            RaiseFilterChanged();
        }

        /// <summary>
        /// Both icons are loaded from relative URIs under the Icons folder; the selected variant is
        /// used when the item is active.
        /// </summary>
        private UnitsVisibilityViewModel CreateUnitsVisibilityItem(UnitVisibilityType itemType, string iconName, string iconCaption, string selectedIconName)
        {
            var iconUri = new Uri($"/Icons/{iconName}", UriKind.Relative);
            var selectedIconUri = new Uri($"/Icons/{selectedIconName}", UriKind.Relative);
            return new UnitsVisibilityViewModel
            {
                UnitVisibilityType = itemType,
                ImageSource = new BitmapImage(iconUri),
                Text = iconCaption,
                SelectedImageSource = new BitmapImage(selectedIconUri),
            };
        }

        #endregion
        #region Sorting

        /// <summary>
        /// Sorting requests are passed on as OnGridUpdated, with no sorting done here.
        /// </summary>
        public void RaiseSortingRequested()
        {
            OnGridUpdated?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Events

        /// <summary>
        /// Событие, вызывающее открытие объекта на онлайновой карте.
        /// </summary>
        public event EventHandler UnitOpenned;

        /// <summary>
        /// Событие, вызывающее обновление фильтра контрола.
        /// </summary>
        public event EventHandler FilterChanged;

        /// <summary>
        /// Событие, вызывающее выделивания всех фильтрованных юнитов
        /// </summary>
        public event EventHandler ShowAllFilteredUnitsRequested;

        /// <summary>
        /// Событие, вызывающее сфоромирования трека.
        /// </summary>
        public event EventHandler<TrackRequestEventArgs> TrackRequested;

        /// <summary>
        /// Событие, вызывающее очистку всех треков.
        /// </summary>
        public event EventHandler ClearAllTracksRequested;

        /// <summary>
        /// Событие, вызывающее обновление данных грида.
        /// </summary>
        public event EventHandler RequestGridUpdate;

        /// <summary>
        /// Событие, вызывающее обновление коллекции юнитов.
        /// </summary>
        public event EventHandler OnGridUpdated;

        #endregion
        #region Commands

        private bool ContextMenuCommandCanExecute()
        {
            // When the app server is unavailable every context-menu command is disabled; otherwise
            // a selected view model with a unit is required.
            return IsAppServerAvailable ? SelectedUnit?.Unit != null : false;
        }

        /// <summary>
        /// Команда перезапроса данных по групповому запросу на сервер.
        /// </summary>
        public DelegateCommand ManualUpdateCommand { get; }

        /// <summary>
        /// Команда выделяет все фильтрованные юниты.
        /// </summary>
        public DelegateCommand ShowAllFilteredUnitsCommand { get; }

        /// <summary>
        /// Команда создаёт трэк юнита на текущий день.
        /// </summary>
        public DelegateCommand BuildTodayTrackCommand { get; }

        /// <summary>
        /// Команда изменяет состояние отслеживания у юнита.
        /// </summary>
        public DelegateCommand ChangeTrackingCommand { get; }

        /// <summary>
        /// Команда показа заметок юнита.
        /// </summary>
        public DelegateCommand ShowUnitNotesCommand { get; }

        /// <summary>
        /// Команда показа настроек юнита.
        /// </summary>
        public DelegateCommand ShowUnitSettingsCommand { get; }

        /// <summary>
        /// Команда открытия редактора колонок.
        /// </summary>
        public DelegateCommand ShowColumnsEditorCommand { get; }

        /// <summary>
        /// Команда выбора периода.
        /// </summary>
        public DelegateCommand<string> SelectPeriodTypeCommand { get; set; }

        /// <summary>
        /// Команда создает графики по локальному хранилищу для выбранного юнита за заданный период
        /// </summary>
        public DelegateCommand BuildChartsRawCommand { get; }

        /// <summary>
        /// Команда создает вычисляемые графики по СОДу для выбранного юнита за заданный период
        /// </summary>
        public DelegateCommand BuildChartsComputedCommand { get; }

        /// <summary>
        /// Изменяет состояние отслеживания у юнита.
        /// </summary>
        private void ChangeTracking()
        {
            if (SelectedUnit == null)
                return;

            // Tracked units are the ones ShowPinnedUnits frames on the map.
            SelectedUnit.Tracking = !SelectedUnit.Tracking;
        }

        private void ShowUnitNotes()
        {
            if (SelectedUnit == null)
                return;

            // The notes arrive in a callback, and SelectedUnit is read when the callback runs. No
            // dialog opens when the response or its notes list is null.
            UnitsModel.Instance.RequestUnitNotes(SelectedUnit.UnitId, unitNotes =>
            {
                if (unitNotes?.UnitNotes == null)
                    return;

                var viewModel = new UnitNotesViewModel(unitNotes.UnitNotes, SelectedUnit);
                var view = new UnitNotesView { Model = viewModel };
                DialogHelper.ShowWindow(view, viewModel);
            });
        }

        private void ShowUnitSettings()
        {
            if (SelectedGroup == null || SelectedUnit == null)
                return;

            // Opens the unit groups settings page focused on the current group and unit.
            var setting = new UnitGroupsSettingParams { GroupId = SelectedGroup.Id, UnitId = SelectedUnit.UnitId };
            SettingsController.Instance.ShowSettings(UnitGroupsSetting.Id, setting);
        }

        private void ShowAllFilteredUnitsCommandExecute()
        {
            ShowAllFilteredUnitsRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Команда формирования трека выделенного юнита на текущие сутки.
        /// </summary>
        private void BuildTodayTrackCommandExecute()
        {
            BuildTodayTrack();
        }

        private void ShowColumnsEditorCommandExecute()
        {
            OpenColumnsEditor();
        }

        /// <summary>
        /// Отправляет запрос на показ сырых графиков по выранной настройке
        /// </summary>
        private void BuildChartsRaw()
        {
            if (SelectedUnit == null)
                return;

            // The chart period is the range currently held by QuickRequester, the same range shown
            // as the selected period.
            var chartsRequest = new ChartsRequest
            {
                Unit = SelectedUnit,
                RequestPeriod = new Infrastructure.DateTimeRange(QuickRequester.BeginDateTime, QuickRequester.EndDateTime),
            };

            // Raw charts come from local storage; openExistsPanel false is passed to ChartsModel
            // for this request.
            ChartsModel.Instance.RequestSelectCharts(chartsRequest, openExistsPanel: false);
        }

        /// <summary>
        /// Создает и отправляет запрос на сервер на построение графиков по СОДу
        /// </summary>
        private void BuildChartsComputed()
        {
            if (SelectedUnit == null)
                return;

            var chartsRequest = new ChartsRequest
            {
                Unit = SelectedUnit,
                RequestPeriod = new Infrastructure.DateTimeRange(QuickRequester.BeginDateTime, QuickRequester.EndDateTime),
            };

            // Same request as the raw charts, sent to the computed charts path, which this panel
            // offers only when CanBuildComputedCharts is true.
            ChartsModel.Instance.RequestSelectComputedCharts(chartsRequest, openExistsPanel: false);
        }

        #endregion
        #region Periods

        private QuickRequesterViewModel _quickRequester;

        /// <summary>
        /// Параметры запроса трэка юнита.
        /// </summary>
        public QuickRequesterViewModel QuickRequester
        {
            get => _quickRequester;
            private set
            {
                _quickRequester = value;
                RaisePropertyChanged(nameof(QuickRequester));
            }
        }

        private PeriodTitleViewModel _selectedPeriodTitle;

        /// <summary>
        /// Выбранный период.
        /// </summary>
        public PeriodTitleViewModel SelectedPeriodTitle
        {
            get => _selectedPeriodTitle;
            set
            {
                _selectedPeriodTitle = value;
                RaisePropertyChanged(nameof(SelectedPeriodTitle));
            }
        }

        /// <summary>
        /// Изменить выбранный периуд.
        /// </summary>
        public void SelectPeriodType(object titleObj)
        {
            if (titleObj == null)
                return;

            QuickPeriodType type;

            if (titleObj is QuickPeriodType quickPeriodType)
            {
                type = quickPeriodType;
            }
            else
            {
                type = PeriodHelper.GetPeriodTypeByCaption(titleObj.ToString());
            }

            QuickPeriodType = type;
        }

        private DateTime _dayPeriod;

        /// <summary>
        /// Выбранный день периода.
        /// </summary>
        public DateTime DayPeriod
        {
            // Selecting a day sets the range to that whole day, then switches to Day mode.
            // UpdateTimeRange then reapplies the same range and shows the day as the title.
            set
            {
                _dayPeriod = value;
                BeginDateTime = _dayPeriod.Date;
                EndDateTime = _dayPeriod.Date.AddDays(1).AddSeconds(-1);
                QuickPeriodType = QuickPeriodType.Day;
            }
            get => _dayPeriod;
        }

        private void UpdateDaySelected()
        {
            if (SelectedPeriodTitle == null)
                return;

            SelectedPeriodTitle.Title = _dayPeriod.ToShortDateString();
            RaisePropertyChanged(nameof(SelectedPeriodTitle));
        }

        private DateTime _beginDateTime;

        /// <summary>
        /// Время начала периода.
        /// </summary>
        public DateTime BeginDateTime
        {
            // After pushing the begin time into QuickRequester, the end is read back from it, so
            // _beginDateTime and _endDateTime stay in step with whatever QuickRequester now holds.
            // No property change is raised here; UpdateCustomSelectedDate raises it.
            set
            {
                _beginDateTime = value;
                QuickRequester.BeginDateTime = _beginDateTime;
                _endDateTime = QuickRequester.EndDateTime;
            }
            get => _beginDateTime;
        }

        private void UpdateCustomSelectedDate()
        {
            if (SelectedPeriodTitle == null)
                return;

            // The title shows the short date and time of day of both ends, separated by a dash.
            SelectedPeriodTitle.Title = $"{QuickRequester.BeginDateTime.ToShortDateString()} {QuickRequester.BeginDateTime.TimeOfDay} - {QuickRequester.EndDateTime.ToShortDateString()} {QuickRequester.EndDateTime.TimeOfDay}";
            RaisePropertyChanged(nameof(SelectedPeriodTitle));
            RaisePropertyChanged(nameof(QuickRequester));
            RaisePropertyChanged(nameof(BeginDateTime));
            RaisePropertyChanged(nameof(EndDateTime));
        }

        private DateTime _endDateTime;

        /// <summary>
        /// Время окончания периода.
        /// </summary>
        public DateTime EndDateTime
        {
            set
            {
                // Mirror of BeginDateTime: writes the end into QuickRequester and reads the begin
                // back from it.
                _endDateTime = value;
                QuickRequester.EndDateTime = _endDateTime;
                _beginDateTime = QuickRequester.BeginDateTime;
            }
            get => _endDateTime;
        }

        private DateTime _customBeginDateTime;

        /// <summary>
        /// Требуемые значения начала отрезка.
        /// </summary>
        public DateTime CustomBeginDateTime
        {
            // Editing a custom bound pushes it into the range and switches to Custom.
            // UpdateTimeRange then reapplies both custom bounds and redraws the title.
            set
            {
                _customBeginDateTime = value;
                RaisePropertyChanged(nameof(CustomBeginDateTime));
                BeginDateTime = CustomBeginDateTime;
                QuickPeriodType = QuickPeriodType.Custom;
            }
            get => _customBeginDateTime;
        }

        private DateTime _customEndDateTime;

        /// <summary>
        /// Требуемые значения окончания отрезка.
        /// </summary>
        public DateTime CustomEndDateTime
        {
            set
            {
                _customEndDateTime = value;
                RaisePropertyChanged(nameof(CustomEndDateTime));
                EndDateTime = CustomEndDateTime;
                QuickPeriodType = QuickPeriodType.Custom;
            }
            get => _customEndDateTime;
        }

        private QuickPeriodType _quickPeriodType;
        private readonly Dictionary<QuickPeriodType, Func<Infrastructure.DateTimeRange>> _existingPeriods;

        /// <summary>
        /// Тип быстрого выбора.
        /// </summary>
        public QuickPeriodType QuickPeriodType
        {
            set
            {
                // Every assignment, including the same value, recomputes the range through
                // UpdateTimeRange.
                _quickPeriodType = value;
                RaisePropertyChanged(nameof(QuickPeriodType));
                UpdateTimeRange();
            }
            get => _quickPeriodType;
        }

        /// <summary>
        /// Does nothing in dispatcher mode. A non-null period function writes its range straight
        /// into QuickRequester, without going through the BeginDateTime and EndDateTime setters, so
        /// those two fields keep their previous values in this branch. A null function falls back
        /// to the Day or Custom values held here.
        /// </summary>
        internal void UpdateTimeRange()
        {
            if (IsDispatcherMode)
                return;
            var dateTimeRangeFunc = _existingPeriods[QuickPeriodType];

            if (dateTimeRangeFunc is null)
            {
                switch (QuickPeriodType)
                {
                    case QuickPeriodType.Day:
                        BeginDateTime = _dayPeriod.Date;
                        EndDateTime = _dayPeriod.Date.AddDays(1).AddSeconds(-1);
                        UpdateDaySelected();
                        break;
                    case QuickPeriodType.Custom:
                        BeginDateTime = CustomBeginDateTime;
                        EndDateTime = CustomEndDateTime;
                        UpdateCustomSelectedDate();
                        break;
                }
            }
            else
            {
                var dateTimeRange = dateTimeRangeFunc();

                QuickRequester.BeginDateTime = dateTimeRange.Begin;
                QuickRequester.EndDateTime = dateTimeRange.End;
                if (SelectedPeriodTitle != null)
                {
                    SelectedPeriodTitle.Title = PeriodHelper.GetPeriodCaptionByType(QuickPeriodType);
                    RaisePropertyChanged(nameof(SelectedPeriodTitle));
                    RaisePropertyChanged(nameof(QuickRequester));
                }
            }
        }

        /// <summary>
        /// Today's track is requested from midnight to the next midnight, without the one-second
        /// offset used for the day period.
        /// </summary>
        private void BuildTodayTrack()
        {
            var now = DateTimeHelper.Now.Date;
            QuickRequester.BuildTrack(now, now.AddDays(1));
        }

        /// <summary>
        /// Before a preview, the current period type is reapplied, so relative periods are
        /// recomputed against the current time.
        /// </summary>
        private void QuickRequesterPreviewTrackRequested(object sender, EventArgs e)
        {
            UpdateTimeRange();
        }

        /// <summary>
        /// The request is forwarded only when someone listens and a unit is selected; the selected
        /// unit is written into the same event args.
        /// </summary>
        private void TracksRequesterTrackRequested(object sender, TrackRequestEventArgs e)
        {
            var handler = TrackRequested;
            if (handler == null || SelectedUnit == null || e == null)
                return;

            e.Unit = SelectedUnit;
            handler(this, e);
        }

        private void TracksRequesterClearAllTracksRequested(object sender, EventArgs e)
        {
            ClearAllTracksRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A range change in QuickRequester changes the context offered to extension buttons.
        /// </summary>
        private void TracksRequesterDateTimeRangeChanged(object sender, EventArgs e)
        {
            UpdateOnlineDataButtonContext();
        }

        #endregion
        #region Units and Groups

        /// <summary>
        /// Serialises UpdateUnitsStatus and UpdateOnlineData, which both iterate and change the
        /// units of the selected group.
        /// </summary>
        private readonly object _unitsLocker;

        #region UpdateUnitsStatus

        /// <summary>
        /// Обновляет статус юнитов в соответствии с настройками и текущим временем на машине.
        /// </summary>
        public void UpdateUnitsStatus()
        {
            lock (_unitsLocker)
            {
                // Only the selected group is processed; units in other groups keep their last
                // status until their group is selected.
                ObservableCollection<UnitViewModel> units = SelectedGroup?.Units;

                if (units == null)
                    return;

                DateTime now = DateTimeHelper.Now;

                foreach (UnitViewModel unitViewModel in units)
                {
                    if (unitViewModel is OnlineDataUnitViewModel unit)
                        UpdateUnitStatus(unit, now);
                }
            }
        }

        private void UpdateUnitStatus(OnlineDataUnitViewModel unit, DateTime now)
        {
            if (unit == null || OnlineDataSetting == null)
                return;

            // Elapsed time is measured from the last message to the local now passed in by the
            // caller.
            TimeSpan? elapsedTime = unit.LastMessageTime == null ? null : now - unit.LastMessageTime;
            TimeSpan onlineTimeout = TimeSpan.FromSeconds(OnlineDataSetting.DelayTimeSeconds);
            TimeSpan offlineTimeout = TimeSpan.FromSeconds(OnlineDataSetting.OfflineTimeSeconds);

            // A unit that has never sent a message is shown as offline, with the text built from
            // the offline threshold.
            if (unit.LastMessageTime == null)
            {
                unit.IsOnline = false;
                unit.StatusText = SetupStatusText(offlineTimeout);
                unit.StatusColor = ColorConverter.IntToColor(OnlineDataSetting.OfflineColor);
                unit.Status = OnlineStatus.Offline;

                return;
            }

            // Three bands with thresholds in seconds from OnlineDataSetting. With a delay of 60
            // and an offline time of 600, 30 seconds since the last message is Online, 5 minutes
            // is Delay and 20 minutes is Offline.
            if (elapsedTime <= onlineTimeout)
            {
                unit.IsOnline = true;
                unit.StatusText = Resources.DataGrid_StatusToolTipOnline;
                unit.StatusColor = ColorConverter.IntToColor(OnlineDataSetting.OnlineColor);
                unit.Status = OnlineStatus.Online;
            }
            else if (elapsedTime <= offlineTimeout)
            {
                unit.IsOnline = false;
                // The status text is built from a threshold, not from the measured elapsed time:
                // the delay state uses the online threshold and the offline state uses the offline
                // threshold.
                unit.StatusText = SetupStatusText(onlineTimeout);
                unit.StatusColor = ColorConverter.IntToColor(OnlineDataSetting.DelayColor);
                unit.Status = OnlineStatus.Delay;
            }
            else
            {
                unit.IsOnline = false;
                unit.StatusText = SetupStatusText(offlineTimeout);
                unit.StatusColor = ColorConverter.IntToColor(OnlineDataSetting.OfflineColor);
                unit.Status = OnlineStatus.Offline;
            }
        }

        /// <summary>
        /// Builds the text from the components of the span it receives. For example, 600 seconds
        /// has 10 minutes and 0 hours, giving the offline prefix, 10 and the minutes word; 3600
        /// seconds has 0 minutes and TotalHours 1, giving the offline prefix, 1 and the hours word.
        /// </summary>
        private static string SetupStatusText(TimeSpan elapsedTime)
        {
            if (elapsedTime.Minutes == 0)
                return $"{Resources.DataGrid_StatusToolTipOffline} {(elapsedTime.TotalHours < 1.0 ? 0 : elapsedTime.TotalHours)} {Resources.DataGrid_StatusToolTipHours}";
            return elapsedTime.Hours == 0 ? $"{Resources.DataGrid_StatusToolTipOffline} {elapsedTime.Minutes} {Resources.DataGrid_StatusToolTipMinutes}" : $"{Resources.DataGrid_StatusToolTipOffline} {(elapsedTime.TotalHours < 1.0 ? 0 : elapsedTime.TotalHours)} {Resources.DataGrid_StatusToolTipHours} {elapsedTime.Minutes} {Resources.DataGrid_StatusToolTipMinutes}";
        }

        #endregion
        #region UpdateOnlineData

        /// <summary>
        /// Обновляет онлайновые данные юнитов.
        /// </summary>
        /// <param name="unitsInfo">Информация о текущей навигации и датчиках юнитов.</param>
        /// <returns>Обновлённые юниты.</returns>
        public List<OnlineDataUnitViewModel> UpdateOnlineData(IReadOnlyList<UnitOnlineData> unitsInfo)
        {
            // A null list returns an empty result without taking the lock.
            if (unitsInfo == null)
            {
                return new List<OnlineDataUnitViewModel>(0);
            }
            lock (_unitsLocker)
            {
                // Indexes the selected group's units by unit id, so each incoming record is
                // matched in one lookup; units outside the selected group are ignored.
                Dictionary<int, UnitViewModel> units = new Dictionary<int, UnitViewModel>(SelectedGroup?.Units.Count ?? 0);
                foreach (UnitViewModel unit in SelectedGroup?.Units ?? new ObservableCollection<UnitViewModel>())
                {
                    if (unit.Unit != null)
                        units[unit.Unit.UnitId] = unit;
                }
                List<OnlineDataUnitViewModel> updated = new List<OnlineDataUnitViewModel>(unitsInfo.Count);
                foreach (UnitOnlineData onlineData in unitsInfo)
                {
                    if (onlineData?.Unit != null && units.TryGetValue(onlineData.Unit.UnitId, out var unitViewModel) && unitViewModel != null)
                    {
                        OnlineDataUnitViewModel onlineUnit = (OnlineDataUnitViewModel)unitViewModel;
                        // Only units whose location changed are returned, but every matched unit
                        // is refreshed so its other fields redraw.
                        if (UpdateUnitOnlineData(onlineUnit, onlineData))
                        {
                            updated.Add(onlineUnit);
                        }
                        onlineUnit.Refresh();
                    }
                }
                return updated;
            }
        }

        /// <summary>
        /// Copies one unit's navigation, power, driver, equipment and sensor values into its view
        /// model. It returns true when the last valid navigation had a location, or when the
        /// current navigation is valid and has a location. Without a last valid navigation, speed,
        /// direction, location and satellites keep their old values.
        /// </summary>
        private bool UpdateUnitOnlineData(OnlineDataUnitViewModel unit, UnitOnlineData unitInfo)
        {
            bool updated = false;
            if (unit == null || unitInfo == null)
                return false;

            if (unitInfo.LastValidNavigation != null)
            {
                double? speed = unitInfo.LastValidNavigation.Value.SpeedKmh;
                // Speed is rounded to whole km/h, or to one decimal when the view setting asks for
                // precision; for example 57.46 becomes 57 or 57.5.
                unit.Speed = speed.HasValue ? (!(ViewSettings?.IsSpeedPrecision ?? false) ? Math.Round(speed.Value) : Math.Round(speed.Value, 1)) : new double?();
                unit.Direction = unitInfo.LastValidNavigation.Value.Angle ?? 0;
                if (unitInfo.LastValidNavigation.Value.Location != null)
                {
                    updated = true;
                    unit.Location = new Location?(unitInfo.LastValidNavigation.Value.Location.Value);
                }

                if (unitInfo.CurrentNavigation != null)
                {
                    // Satellite count prefers the current navigation, then the last valid one,
                    // then 0.
                    unit.Satellite = unitInfo.CurrentNavigation.Value.SatellitesCount ?? unitInfo.LastValidNavigation.Value.SatellitesCount ?? 0;
                }
                else
                {
                    unit.Satellite = 0;
                }
            }
            unit.NavigationTime = unitInfo.NavigationTime;
            unit.UnitOnlineData = unitInfo;
            // Reads the power sensor as a Value. The state is changed only
            // when both the value and the parsed state exist, so a missing reading keeps the
            // previous Power and text.
            SensorValue? powerValue = unitInfo.GetSensorValue(new SensorDefinition(SensorType.Pwr, null, SensorValueFormat.Value));
            if (powerValue != null)
            {
                PowerState? state = PowerSensor.GetValue(powerValue.Value);
                if (state != null)
                {
                    unit.Power = state.Value;

                    switch (state)
                    {
                        case PowerState.Main:
                            unit.PowerStateText = Resources.DataGrid_PrimaryPowerText;
                            break;
                        case PowerState.Reserve:
                            unit.PowerStateText = Resources.DataGrid_SecondaryPowerText;
                            break;
                        case PowerState.Usb:
                            unit.PowerStateText = Resources.DataGrid_UsbPowerText;
                            break;
                        case PowerState.None:
                            unit.PowerStateText = Resources.DataGrid_NoDataPowerText;
                            break;
                    }
                }
            }
            // Driver data is replaced on every update and cleared when the record has none.
            unit.DriverObject = unitInfo.DriverOnlineData != null ? new OnlineDataDriverViewModel
            {
                FirstName = unitInfo.DriverOnlineData.FirstName,
                LastName = unitInfo.DriverOnlineData.LastName,
                PatronimicName = unitInfo.DriverOnlineData.PatronimicName,
                Token = unitInfo.DriverOnlineData.Token,
                IsDriverCorrect = unitInfo.DriverOnlineData.IsDriverCorrect,
            } : null;
            unit.HingedEquipment = unitInfo.HingedEquipment;

            var gridListDependency = CurrentGridProfile?.SelectedColumns;
            if (gridListDependency != null)
            {
                // Only sensor columns are filled here. Each column's value goes into the slot
                // given by the column's Order, and a failure in one column is logged without
                // stopping the others.
                foreach (var column in gridListDependency)
                {
                    try
                    {
                        if (column.Setting.IsSensorColumn)
                        {
                            // SensorValue is a value type, so a missing match yields a default
                            // instance whose Value is null, and the check below skips the column.
                            SensorValue sensor = unitInfo.SensorValues.FirstOrDefault(item => item.SensorType == column.SensorType && item.Number == column.SensorNumber && item.Format == SensorValueFormat.Value);
                            if (sensor.Value == null)
                                continue;
                            string sensorValueText;
                            if (_sensors.TryGetValue(column.SensorType, out Sensor sensorInstance) && sensorInstance != null)
                            {
                                sensorValueText = sensorInstance.GetDisplayText(sensor);
                            }
                            else
                            {
                                sensorValueText = sensor.Value.ToString();
                            }
                            // The array is created on first use, sized to the selected column
                            // count; orders outside it are skipped.
                            unit.SensorValues ??= new SensorOnlineData[gridListDependency.Count];

                            if (column.Order >= 0 && column.Order < unit.SensorValues.Length)
                            {
                                unit.SensorValues[column.Order] = new SensorOnlineData
                                {
                                    SensorInfo = new KeyValuePair<SensorType, int>(column.SensorType, column.SensorNumber),
                                    Data = sensorValueText,
                                    Value = sensor.Value,
                                };
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.Error(ex);
                    }
                }
            }

            // A valid current position also counts as an update, even when the last valid
            // navigation had no location.
            return updated || (unitInfo.IsCurrentNavigationValid == true && unitInfo.CurrentNavigation != null && unitInfo.CurrentNavigation.Value.Location != null);
        }

        #endregion
        #region FilterChanged

        private void RaiseFilterChanged()
        {
            FilterChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        #region OpenUnitRequest

        /// <summary>
        /// Открывает заданный юнит.
        /// </summary>
        internal void OpenUnit(OnlineDataUnitViewModel unit)
        {
            if (unit == null)
                return;

            SelectedUnit = unit;
            // The unit is always selected, but the open event that centres the map fires only when
            // the unit has a location.
            if (SelectedUnit.Location == null)
                return;

            UnitOpenned?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        #region Grid

        /// <summary>
        /// Обновление грида после изменения настроек видимости колонок
        /// </summary>
        public void UpdateGrid()
        {
            var selectedGroupId = SelectedGroup?.Id ?? _initialSelectedGroupId ?? Guid.Empty;
            var selectedUnitId = SelectedUnit?.UnitId ?? 0;
            var group = SelectedGroup;
            var gridProfile = CurrentGridProfile;
            var gridProfileSetting = gridProfile?.ProfileSetting;
            var columns = gridProfileSetting != null ? gridProfileSetting.SelectedColumns : new GridColumnOption[0];
            if (columns == null)
                return;

            // ключ - тип и номер датчика, значение - порядковый номер первой колонки этого датчика
            var sensorsMap = columns.Where(c => c?.IsSensorColumn ?? false)
                                    .GroupBy(c => new KeyValuePair<SensorType, int>(c.SensorType, c.SensorNumber))
                                    .Where(g => g.Any())
                                    .ToDictionary(g => g.Key, g => g.FirstOrDefault()?.Order ?? 0);
            if (group != null)
            {
                foreach (var unit in group.Units.OfType<OnlineDataUnitViewModel>())
                {
                    // Units without any values just get an empty array sized to the column count
                    // plus one.
                    var sensors = new SensorOnlineData[columns.Length + 1];
                    if (unit.SensorValues == null)
                    {
                        unit.SensorValues = sensors;
                        continue;
                    }
                    else
                    {
                        foreach (var sensor in unit.SensorValues.Where(s => s != null))
                        {
                            if (sensorsMap.TryGetValue(sensor.SensorInfo, out int index))
                            {
                                sensors[index] = sensor;
                            }
                        }

                        unit.SensorValues = sensors;
                    }
                }

                RequestGridUpdate?.Invoke(this, EventArgs.Empty);
            }
            // Reassigning the same group returns early in the setter. A different group, such as
            // the first one when the old id is gone, reruns OnSelectedGroupChanged and with it
            // UpdateGrid. The unit is matched by id, with 0 used when none was selected.
            SelectedGroup = UnitGroups.FirstOrDefault(item => item?.Id == selectedGroupId) ?? UnitGroups.FirstOrDefault();
            if (SelectedGroup != null)
            {
                SelectedUnit = (OnlineDataUnitViewModel)SelectedGroup.Units.FirstOrDefault(item => item?.UnitId == selectedUnitId);
            }
        }

        /// <summary>
        /// Only the first group is walked, which Init makes the All group; custom groups share its
        /// unit instances, so they pick up the same highlight. A default OnlineDataSetting is
        /// created if none has been assigned yet.
        /// </summary>
        public void RefreshRowHighlight()
        {
            var group = UnitGroups.FirstOrDefault();
            if (group != null)
            {
                OnlineDataSetting ??= new OnlineDataSetting();

                foreach (var unit in group.Units.OfType<OnlineDataUnitViewModel>())
                {
                    unit.IsHighlightEnabled = OnlineDataSetting.IsHighlightEnabled;
                    unit.HighlightOpacityLevel = OnlineDataSetting.HighlightOpacityLevel;
                    unit.Refresh();
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each read builds a new view model: the profile mapped to the selected group, else the
        /// first profile. Missing or empty profiles are first replaced by a new setting, which goes
        /// through the GridProfilesSetting setter.
        /// </summary>
        public GridProfileViewModel CurrentGridProfile
        {
            get
            {
                if (GridProfilesSetting?.Profiles is null || GridProfilesSetting.Profiles.Length is 0)
                    GridProfilesSetting = new GridProfilesSetting();

                var selectedGroup = SelectedGroup;
                GridProfilesSetting setting = GridProfilesSetting;
                var profiles = setting?.Profiles;
                var maps = setting?.GroupProfileMaps;
                if (profiles != null && selectedGroup != null && maps != null)
                {
                    var map = maps.FirstOrDefault(m => m?.GroupId == selectedGroup.Id);
                    if (map != null)
                    {
                        GridProfile matched = profiles.FirstOrDefault(item => item?.Id == map.ProfileId);
                        if (matched != null)
                        {
                            return new GridProfileViewModel(matched);
                        }
                    }
                }

                return profiles == null ? null : new GridProfileViewModel(profiles.FirstOrDefault());
            }
        }

        /// <summary>
        /// Параметры внешнего вида грида.
        /// </summary>
        public OnlineDataSetting OnlineDataSetting { get; set; }

        private GridProfilesSetting _gridProfilesSetting;

        /// <summary>
        /// Параметры профиля грида.
        /// </summary>
        public GridProfilesSetting GridProfilesSetting
        {
            get => _gridProfilesSetting;
            set
            {
                _gridProfilesSetting = value;
                // Stored group intervals are added only for groups not already in the dictionary,
                // so in-memory choices win. For example, if G holds 20 seconds in memory and the
                // stored value is 30 seconds, 20 seconds stays.
                var settings = AutoUpdateSettings ?? new Dictionary<Guid, TimeSpan?>();
                var groupSettings = value?.GroupSettings;
                if (groupSettings != null)
                {
                    foreach (var groupSetting in groupSettings)
                    {
                        if (groupSetting != null && !settings.TryGetValue(groupSetting.GroupId, out _))
                        {
                            settings[groupSetting.GroupId] = groupSetting.AutoUpdatePeriod;
                        }
                    }
                }
                AutoUpdateSettings = settings;
            }
        }

        /// <summary>
        /// Настройки периодичности затребования обновления данных юнитов, входящих в определённую группу.
        /// </summary>
        public Dictionary<Guid, TimeSpan?> AutoUpdateSettings { get; private set; }

        /// <summary>
        /// Параметры групп по умолчанию, у которых пользователь может настраивать только состав и имя.
        /// </summary>
        public UnitGroupsSetting UnitGroupsSetting { get; set; }

        private ViewSetting _viewSettings;

        public ViewSetting ViewSettings
        {
            get => _viewSettings;
            set
            {
                _viewSettings = value;
                RaisePropertyChanged(nameof(ViewSettings));
            }
        }

        #endregion
        #region ColumnsEditor

        private GridColumnsEditorViewModel _columnsEditorViewModel;

        /// <summary>
        /// Asks for views of the grid profile, online data and unit group source settings. In the
        /// asynchronous callback it picks each view by its setting id and opens the editor with
        /// them. Completed and Applied are unsubscribed when the window closes, so a later editor
        /// does not trigger saves from an earlier one.
        /// </summary>
        private void OpenColumnsEditor()
        {
            if (SelectedGroup == null)
                return;

            Dictionary<Guid, ISettingParams> settingParams = new Dictionary<Guid, ISettingParams>();

            GridProfileSettingParams gridProfile = new GridProfileSettingParams { SelectedGroupId = SelectedGroup.Id, UnitGroups = UnitGroups.ToArray() };
            settingParams.Add(GridProfilesSetting.Id, gridProfile);

            Guid[] selectedSettings = new[] { GridProfilesSetting.Id, OnlineDataSetting.Id, UnitGroupSourceSetting.Id };
            SettingsController.Instance.GetSettingViewsInfo(selectedSettings, settingParams, infos =>
            {
                SettingViewInfo gridProfileInfo = null, onlineDataInfo = null, unitGroupSourceInfo = null;
                // A null list of infos is treated as empty; the loop stops early once all three
                // views are found.
                foreach (SettingViewInfo info in infos ?? new SettingViewInfo[0])
                {
                    if (info == null)
                        continue;

                    if (info.SettingId == GridProfilesSetting.Id)
                        gridProfileInfo = info;

                    if (info.SettingId == OnlineDataSetting.Id)
                        onlineDataInfo = info;

                    if (info.SettingId == UnitGroupSourceSetting.Id)
                        unitGroupSourceInfo = info;

                    if (gridProfileInfo != null && onlineDataInfo != null && unitGroupSourceInfo != null)
                        break;
                }

                _columnsEditorViewModel = new GridColumnsEditorViewModel();

                _columnsEditorViewModel.AddSettings(gridProfileInfo);
                _columnsEditorViewModel.AddSettings(onlineDataInfo);
                _columnsEditorViewModel.AddSettings(unitGroupSourceInfo);
                _columnsEditorViewModel.SelectedSetting = _columnsEditorViewModel.Settings?.FirstOrDefault();
                
                GridColumnsEditorView view = new GridColumnsEditorView { Model = _columnsEditorViewModel };

                _columnsEditorViewModel.Completed += OnCompleted;
                _columnsEditorViewModel.Applied += OnApplied;

                DialogHelper.ShowWindow(view, view.Model, result =>
                    {
                        _columnsEditorViewModel.Completed -= OnCompleted;
                        _columnsEditorViewModel.Applied -= OnApplied;
                    });
            });
        }

        /// <summary>
        /// Changes are saved only when the dialog ends with a positive result.
        /// </summary>
        private void OnCompleted(object sender, DialogResultEventArgs e)
        {
            if (e?.DialogResult == true)
            {
                SaveSettings();
            }
        }

        /// <summary>
        /// Apply saves without closing, then re-evaluates statuses and row highlighting with the
        /// settings held at that moment.
        /// </summary>
        private void OnApplied(object sender, EventArgs eventArgs)
        {
            SaveSettings();
            UpdateUnitsStatus();
            RefreshRowHighlight();
        }

        /// <summary>
        /// Saves only the settings the editor marks as changed. After saving, the online data and
        /// grid profile settings are reloaded into this view model, and a reloaded grid profile
        /// also rebuilds the grid. Other settings are saved without a reload. Any exception is
        /// logged.
        /// </summary>
        private void SaveSettings()
        {
            if (_columnsEditorViewModel == null)
                return;
            try
            {
                SettingInfoViewModel[] items = _columnsEditorViewModel.Settings?.Where(item => item is { IsChanged: true }).ToArray();
                if (items == null)
                    return;
                if (items.Length == 0)
                    return;

                foreach (SettingInfoViewModel item in items)
                {
                    if (item == null)
                        continue;

                    if (item.SettingId == OnlineDataSetting.Id)
                        item.SaveSetting(result => SettingsController.Instance.GetSettings<OnlineDataSetting>(onlineDataSetting => { OnlineDataSetting = onlineDataSetting; }));
                    else if (item.SettingId == GridProfilesSetting.Id)
                    {
                        item.SaveSetting(result => SettingsController.Instance.GetSettings<GridProfilesSetting>(gridProfileSetting => { GridProfilesSetting = gridProfileSetting; UpdateGrid(); }));
                    }
                    else
                        item.SaveSetting();
                }

            }
            catch (Exception e)
            {
                LogManager.ExceptionLog?.Error(e);
            }
        }

        #endregion
        #region GridProfile
        /// <summary>
        /// Changes smaller than 0.01 are ignored. Auto width is stored as -1, and the whole grid
        /// profile setting is then saved.
        /// </summary>
        public void SetupColumnWidth(string columnName, double width, bool isAuto)
        {
            var columnItem = CurrentGridProfile?.SelectedColumns?.FirstOrDefault(item => item?.ColumnId == columnName);
            if (columnItem?.Setting == null)
                return;

            if (Math.Abs(columnItem.Setting.Width - width) < 0.01)
                return;

            columnItem.Setting.Width = isAuto ? -1 : width;
            SettingsController.Instance.SaveSettings(new ISetting[] { GridProfilesSetting }, null);
        }

        /// <summary>
        /// Applies a map from column id to new order. Every matching selected column is updated,
        /// and the setting is saved once after all changes.
        /// </summary>
        public void SetupColumnOrder(Dictionary<string, int> columns)
        {
            if (columns == null || columns.Count == 0)
                return;

            foreach (var column in columns)
            {
                foreach (var item in CurrentGridProfile?.SelectedColumns ?? new ObservableCollection<GridColumnOptionsViewModel>())
                {
                    if (item != null && item.ColumnId == column.Key)
                    {
                        item.Order = column.Value;
                    }
                }
            }

            SettingsController.Instance.SaveSettings(new ISetting[] { GridProfilesSetting }, null);
        }

        #endregion

        /// <summary>
        /// After the groups are emptied, UpdateGrid finds no group to reselect, so the selection
        /// becomes null.
        /// </summary>
        public void Clear()
        {
            UnitGroups.Clear();
            UpdateGrid();
        }

        /// <summary>
        /// Rebuilds all groups from server data while keeping each unit's Tracking flag and the
        /// previously selected group. It needs an All group in the input; without one it logs and
        /// returns with UnitGroups left empty. Every entry after the first becomes a custom group
        /// that reuses the All group's unit instances, so each unit has one view model.
        /// </summary>
        public void Init(UnitGroupViewModel[] unitGroups, Guid? selectedGroupId)
        {
            _initialSelectedGroupId = selectedGroupId;
            // Handlers are detached from the old units so replaced view models no longer call
            // UnitPropertyChanged.
            UnitGroups.SelectMany(item => item?.Units).ToList().ForEach(u =>
            {
                if (u != null)
                    u.PropertyChanged -= UnitPropertyChanged;
            });
            // The group name is captured before the list is cleared; matching by name is preferred
            // over the passed id below.
            string selectedGroupName = SelectedGroup?.Name;
            var oldAllGroup = UnitGroups.FirstOrDefault(group => group.Id == UnitGroupInfo.AllGroupId);
            var unitsMap = new Dictionary<int, UnitViewModel>();
            if (oldAllGroup?.Units != null)
            {
                foreach (var unit in oldAllGroup.Units)
                {
                    if (unit != null)
                        unitsMap[unit.UnitId] = unit;
                }
            }

            UnitGroups.Clear();
            var allGroup = unitGroups.FirstOrDefault(item => item.Id == UnitGroupInfo.AllGroupId);
            if (allGroup == null)
            {
                LogManager.ExceptionLog?.Error("ServerGroups is empty!");
                return;
            }
            UnitGroupViewModel newGroup = new UnitGroupViewModel(allGroup.Name, allGroup.Id)
            {
                UnitIconSetId = allGroup.UnitIconSetId
            };
            var allGroupUnits = new Dictionary<int, UnitViewModel>();
            for (int i = 0; i < allGroup.Units.Count; i++)
            {
                OnlineDataUnitViewModel unit = new OnlineDataUnitViewModel(allGroup.Units[i]);
                if (unitsMap.TryGetValue((unit.UnitId), out UnitViewModel actualUnit) && actualUnit != null)
                    unit.Tracking = actualUnit.Tracking;
                // Only units of the All group are subscribed, and custom groups hold the same
                // instances, so each unit is subscribed once.
                unit.PropertyChanged += UnitPropertyChanged;
                newGroup.Units.Add(unit);
                allGroupUnits[unit.UnitId] = unit;
            }
            UnitGroups.Add(newGroup);
            foreach (var group in unitGroups.Skip(1))
            {
                // Groups that are null or have no units are dropped.
                if (group == null || group.Units == null || group.Units.Count == 0)
                    continue;

                var customGroup = group.Clone(false);
                foreach (var unit in group.Units)
                {
                    if (unit != null)
                    {
                        if (!allGroupUnits.TryGetValue(unit.UnitId, out var cached))
                        {
                            // A unit that is not in the All group is logged and left out of the
                            // custom group.
                            LogManager.ExceptionLog?.Error($"Базовая группа {group.Name} содержит юнита с идентификатором {unit.UnitId} отсутствующим в группе Все");
                            continue;
                        }

                        customGroup?.Units.Add(cached);
                    }
                }

                UnitGroups.Add(customGroup);
            }

            var session = ScoutServerConnection.Instance.CurrentSession;
            bool isAdmin = session != null && session.IsAdmin();

            if (AutoUpdateSettings != null)
            {
                foreach (var group in UnitGroups)
                {
                    if (group == null)
                        continue;

                    int count = group.Units?.Count ?? 0;

                    // A group with no stored interval gets the default for non-admins and none for
                    // admins. Groups with more than 1000 units get none, and shorter intervals are
                    // clamped to the minimum. For example, a non-admin group of 1500 units gets no
                    // auto-update.
                    if (!AutoUpdateSettings.TryGetValue(group.Id, out var interval))
                        interval = !isAdmin ? _defaultOnlineDataRequestInterval : (TimeSpan?)null;

                    if (count > 1000)
                        interval = null;

                    if (interval.HasValue && interval.Value < _minOnlineDataRequestInterval)
                        interval = _minOnlineDataRequestInterval;

                    AutoUpdateSettings[group.Id] = interval;
                }
            }
            // With no previous selection, the group id passed to Init is used; if neither matches,
            // the first group is selected.
            var foundGroup = !string.IsNullOrEmpty(selectedGroupName) ? UnitGroups.FirstOrDefault(item => item?.Name == selectedGroupName) : UnitGroups.FirstOrDefault(item => item?.Id == selectedGroupId);
            SelectedGroup = foundGroup ?? UnitGroups.FirstOrDefault();

            RefreshRowHighlight();
            InvalidateCommands();
        }

        /// <summary>
        /// Reacts to a unit's own changes. A visibility change re-frames the tracked units; a unit
        /// becoming selected is shown unless the mode is Nothing, the other units in the group are
        /// deselected and hidden unless the mode is All, and the unit becomes SelectedUnit.
        /// </summary>
        private void UnitPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnlineDataUnitViewModel unit = sender as OnlineDataUnitViewModel;
            if (unit == null) return;

            if (e?.PropertyName == nameof(OnlineDataUnitViewModel.IsVisible))
                ShowPinnedUnits();

            if (e?.PropertyName == nameof(OnlineDataUnitViewModel.IsSelected) && unit.IsSelected)
            {
                if (!unit.IsVisible && SelectedUnitVisibilityType != UnitVisibilityType.Nothing)
                {
                    unit.IsVisible = true;
                }

                var group = SelectedGroup;
                if (group?.Units != null)
                    foreach (UnitViewModel item in group.Units)
                    {
                        if (item != unit)
                        {
                            // Deselecting a unit raises this handler for it again, but that call
                            // does nothing further because IsSelected is false.
                            item.IsSelected = false;
                            if (SelectedUnitVisibilityType != UnitVisibilityType.All)
                                item.IsVisible = false;
                        }
                    }

                SelectedUnit = unit;
            }
        }

        /// <summary>
        /// При изменении фильтра настроек региона видимости юнитов отображает на карте заранее закреплённых юнитов.
        /// </summary>
        public void ShowPinnedUnits()
        {
            if (SelectedGroup == null)
                return;

            var currentUnits = SelectedGroup.Units.OfType<OnlineDataUnitViewModel>().ToArray();

            var pinnedLocations = new List<Location>();
            foreach (var unit in currentUnits)
            {
                var location = unit?.Location;
                if (location != null && unit.Tracking)
                    pinnedLocations.Add(location.Value);
            }

            if (pinnedLocations.Count <= 0)
                return;

            if (pinnedLocations.Count == 1)
            {
                Location location = pinnedLocations[0];
                MapsController.Instance.SetMapCenter(location);
            }
            else
            {
                Area? outerArea = Area.GetOuterArea(pinnedLocations);
                if (outerArea != null)
                    MapsController.Instance.ChangeViewArea(outerArea.Value);
            }
        }

        #endregion
        #region Implementation of IDockable

        /// <summary>
        /// Заголовок панели.
        /// </summary>
        public string Title => Resources.Launcher_OnlineDataCommand;

        /// <summary>
        /// Возможность закрытия панели.
        /// </summary>
        public bool CanUserClose => true;

        #endregion

        #region Implementation of IUserClosableDockable

        /// <summary>
        /// Событие, вызываемое при закрытии панели панели.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Вызывается при попытке закрытия панели пользователем.
        /// </summary>
        /// <param name="cancel">Сигнал на отмену закрытия панели.</param>
        public void OnUserClosing(ref bool cancel)
        {
            // Closed is raised on every closing attempt.
            Closed?.Invoke(this, EventArgs.Empty);
        }
        #endregion


        private void OnDropDownPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e?.PropertyName == nameof(DropDownMenuViewModel.SelectedGroup))
            {
                // A null drop-down selection is ignored, so clearing the drop-down does not clear
                // SelectedGroup.
                if (sender is not DropDownMenuViewModel dropDown || dropDown.SelectedGroup is null)
                    return;

                SelectedGroup = dropDown.SelectedGroup;
            }
        }
        #region Запрос экстеншенов

        private OnlineDataButtonContext _onlineDataButtonContext;

        public OnlineDataButtonContext CurrentOnlineDataButtonContext
        {
            get => _onlineDataButtonContext;
            set
            {
                _onlineDataButtonContext = value;
                RaisePropertyChanged(nameof(CurrentOnlineDataButtonContext));
            }
        }

        /// <summary>
        /// Builds a context from the selected unit, the selected group and QuickRequester's range,
        /// with null parts when nothing is selected. It publishes the context and re-evaluates
        /// every extension button against it.
        /// </summary>
        private void UpdateOnlineDataButtonContext()
        {
            OnlineDataContextUnit unitContext = null;
            OnlineDataUnitViewModel selectedUnit = SelectedUnit;
            if (selectedUnit != null)
            {
                unitContext = new OnlineDataContextUnit(
                    unitId: selectedUnit.UnitId,
                    unitName: selectedUnit.Name,
                    positionRole: ConvertRole(selectedUnit.Role),
                    terminalId: selectedUnit.TerminalId
                );
            }

            OnlineDataContextUnitGroup groupContext = null;
            if (SelectedGroup is not null)
            {
                groupContext = new OnlineDataContextUnitGroup(
                    id: SelectedGroup.Id,
                    name: SelectedGroup.Name
                );
            }
            var newContext = new OnlineDataButtonContext(
                selectedUnit: unitContext,
                currentGroup: groupContext,
                beginTime: QuickRequester.BeginDateTime,
                endTime: QuickRequester.EndDateTime
            );
            CurrentOnlineDataButtonContext = newContext;
            OnOnlineDataButtonContextChanged(newContext);

        }
        /// <summary>
        /// Any role not listed maps to Unknown.
        /// </summary>
        private static OnlineDataContextPositionRole ConvertRole(PositionRole role)
        {
            return role switch
            {
                PositionRole.Unknown => OnlineDataContextPositionRole.Unknown,
                PositionRole.Driver => OnlineDataContextPositionRole.Driver,
                PositionRole.Conductor => OnlineDataContextPositionRole.Conductor,
                PositionRole.Mechanic => OnlineDataContextPositionRole.Mechanic,
                PositionRole.Dispatcher => OnlineDataContextPositionRole.Dispatcher,
                _ => OnlineDataContextPositionRole.Unknown,
            };
        }
        private void OnOnlineDataButtonContextChanged(OnlineDataButtonContext newContext)
        {
            var buttons = ExtensionButtons;
            if (buttons is null)
                return;

            foreach (var button in buttons)
            {
                try
                {
                    if (button?.Command is null)
                        continue;

                    // Each button's command is refreshed and asked whether it can run with the new
                    // context. An exception from one button is handed to the exception policy so
                    // the rest are still processed.
                    button.Command.RaiseCanExecuteChanged();
                    var canExecute = button.Command.CanExecute(newContext);
                    button.IsEnabled = canExecute;
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance?.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Replaces the whole button list and skips null descriptors; a null list leaves the
        /// current buttons in place. The new buttons' IsEnabled is set on the next context change,
        /// not here.
        /// </summary>
        public void UpdateExtensionButtons(IList<OnlineDataButtonDescriptor> newButtons)
        {
            if (newButtons is null)
                return;
            var list = new List<OnlineDataButtonViewModel>();
            foreach (var descriptor in newButtons)
            {
                if (descriptor is null)
                    continue;
                var button = new OnlineDataButtonViewModel(descriptor.Command, descriptor.TooltipText, descriptor.Icon);
                list.Add(button);
            }

            ExtensionButtons = list;
            ExtensionButtonsChanged?.Invoke(this, EventArgs.Empty);
        }

        public List<OnlineDataButtonViewModel> ExtensionButtons { get; private set; }

        public event EventHandler ExtensionButtonsChanged;

        #endregion

    }
}
