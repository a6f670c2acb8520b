#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Explorer.Modules.Units.Sensors.Analog.Calibration;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Scout.Plugins.Core.TerminalProfiles;

using AccelerationSensor = Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration.AccelerationSensor;
using FuelLevelSensor = Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel.FuelLevelSensor;
using SensorViewModel = Scout.Plugins.Core.Client.Sensors.SensorViewModel;

#endregion

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
    /// <summary>
    ///     Класс представляет модель взаимодействия представления
    ///     с данными датчика уровня топлива
    /// </summary>
    public class FuelLevelSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Shared placeholder for "no sensor". The same instance heads the input, acceleration and
        /// allowing lists, so reference checks against it work in all three.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        #region constructor

        /// <summary>
        /// Builds the editor around the given sensor object and writes every edit straight into it.
        /// Nothing is copied, so there is no separate apply step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelLevelSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, FuelLevelSensor fuelSensor)
        {
            AddCommand = new DelegateCommand(AddCommandExecute);

            DeleteCommand = new DelegateCommand<FuelLevelSensorItemViewModel>(DeleteCommandExecute);

            CalibrationCommand =
                new DelegateCommand<FuelLevelSensorItemViewModel>(CalibrationCommandExecute);

            Unit = unit;

            TerminalProfile = terminalProfile;

            FuelLevelSensor = fuelSensor;

            // Goes through the property setter, which writes the same value back to the sensor and
            // marks the model as changed.
            UseExpertMode = fuelSensor.UseExpertMode;

            // Each candidate list starts with the placeholder so "none" can be chosen. Example: a
            // profile with 3 analog inputs gives 4 entries in ItemsAvailableSensors.
            _emptySensor = new SensorViewModel(null, true);
            var allSensors = new List<SensorViewModel> {_emptySensor};
            allSensors.AddRange(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            ItemsAvailableSensors = new ObservableCollection<SensorViewModel>(allSensors);

            allSensors = new List<SensorViewModel> { _emptySensor };
            // Only logical sensors producing an AccelerationPackage can be picked as the
            // acceleration source.
            allSensors.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors().
                Where(s => s is Sensor<AccelerationPackage>).
                Select(s => new SensorViewModel(s, true)));
            AccelerationAvailableSensors = new ObservableCollection<SensorViewModel>(allSensors);

            allSensors = new List<SensorViewModel> { _emptySensor };
            // Allowing sources are every discrete sensor plus the logical sensors of type
            // Sensor<bool>.
            allSensors.AddRange(terminalProfile.SensorsSettings.GetDiscreteSensors().
                Select(s => new SensorViewModel(s, true)));
            allSensors.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors().
                Where(s => s is Sensor<bool>).
                Select(s => new SensorViewModel(s, true)));
            AllowingAvaialableSensors = new ObservableCollection<SensorViewModel>(allSensors);

            // Must be set before SelectedAllowingSensor. Otherwise that setter would see no value
            // and fill in the default interval, replacing the stored one. Fractional seconds are
            // rounded, so 12.6 s shows as 13.
            _allowingSensorTransitionIntervalSeconds = fuelSensor.AllowingSensorTransitionInterval.HasValue
                ? (int?) Math.Round(fuelSensor.AllowingSensorTransitionInterval.Value.TotalSeconds)
                : null;

            // A stored sensor that is missing from the profile's list falls back to the
            // placeholder. The setter then clears the sensor's AllowingSensor.
            SelectedAllowingSensor = fuelSensor.AllowingSensor == null
                ? _emptySensor
                : AllowingAvaialableSensors.FirstOrDefault(item => item != null &&
                          item.Sensor != null &&
                          item.Sensor.Equals(fuelSensor.AllowingSensor)) ?? _emptySensor;

            // Same fallback as for the allowing sensor. An acceleration sensor missing from the
            // list is cleared on the sensor.
            SelectedAccelerationSensor = fuelSensor.AccelerationSensor == null
                ? _emptySensor
                : AccelerationAvailableSensors.FirstOrDefault(item => item != null &&
                          item.Sensor != null &&
                          item.Sensor.Equals(fuelSensor.AccelerationSensor)) ?? _emptySensor;

            Items = new ObservableCollection<FuelLevelSensorItemViewModel>();

            // The editor always shows at least one row. With no stored inputs, a disabled row with
            // no sensor is created.
            if (FuelLevelSensor.Items.Length > 0)
            {
                foreach (FuelLevelSensorItem item in FuelLevelSensor.Items)
                {
                    AddItem(new SensorViewModel(item.Sensor, true), item);
                }
            }
            else
            {
                // The row has no sensor and starts disabled. UpdateLinkedSensors then writes this
                // one placeholder row into the sensor's Items.
                FuelLevelSensorItem noSensorSettings = new FuelLevelSensorItem(_emptySensor.Sensor) { IsEnabled = false };
                AddItem(new SensorViewModel(null, true), noSensorSettings);
                UpdateLinkedSensors();
            }

            AvaialableTankTypes = new ObservableCollection<FuelTankTypeViewModel>(GetAvaialableTankTypeViewModels());
            AvaialableFuelTypes = new ObservableCollection<FuelTypeViewModel>(GetAvaialableFuelTypeViewModels());

            // Used when the stored tank type matches none of the three known ids. Assigning it
            // writes that empty id back to the sensor.
            _emptyTankType = new FuelTankTypeViewModel(Guid.Empty, null);
            SelectedTankType = AvaialableTankTypes.FirstOrDefault(item => item != null &&
                                                                          item.FuelTankTypeId == fuelSensor.FuelTankType) ?? _emptyTankType;
            // An unknown fuel type falls back to the first entry in the list.
            SelectedFuelType = AvaialableFuelTypes.FirstOrDefault(item => item != null &&
                                                                          item.FuelTypeId == fuelSensor.FuelType) ??
                               AvaialableFuelTypes.FirstOrDefault();

            // These values go through the setters, so each one is written back to the sensor and
            // raises its change notification.
            FuelLoadedMovementConsumptionRateLPerHourSummer = FuelLevelSensor.GetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.LoadedMovementLPerHourSummer);
            FuelIdleConsumptionRateLPerHourSummer = FuelLevelSensor.GetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.lIdleRateLPerHourSummer);
            FuelMovementConsumptionRateLPerHourSummer = FuelLevelSensor.GetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.MovementLPerHourSummer);

            FuelLoadedMovementConsumptionRateLPerHourWinter = FuelLevelSensor.GetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.LoadedMovementLPerHourWinter);
            FuelIdleConsumptionRateLPerHourWinter = FuelLevelSensor.GetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.lIdleRateLPerHourWinter);
            FuelMovementConsumptionRateLPerHourWinter = FuelLevelSensor.GetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.MovementLPerHourWinter);


            ShowAlgorithmSettingsCommand = new DelegateCommand(
                    ShowAlgorithmSettingsCommandExecute);

            ShowAlgorithmExpertModeSettingsCommand = new DelegateCommand(
                    ShowAlgorithmExpertModeSettingsCommandExecute);

            // Sets the add, delete and calibration buttons for the rows created above.
            InvalidateButtons();
        }

        #endregion

        #region GetAvaialableTankTypeViewModels


        /// <summary>
        ///     Метод возвращает список видов ДУТ. Добавляется основной, дополнительный и заправочный
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<FuelTankTypeViewModel> GetAvaialableTankTypeViewModels()
        {
            // The list order is the display order of the tank-type combo.
            List<FuelTankTypeViewModel> models = new List<FuelTankTypeViewModel>
                {
                    new FuelTankTypeViewModel(FuelTankTypeId.Main, Resources.FuelTankType_Main_tank_name),
                    new FuelTankTypeViewModel(FuelTankTypeId.AdditionalConsumer, Resources.FuelTankType_Additional_consumer_Name),
                    new FuelTankTypeViewModel(FuelTankTypeId.FuelerTank, Resources.FuelTankType_FuelerTankName)
                };

            return models;
        }

        #endregion

        #region GetAvaialableFuelTypeViewModels

        /// <summary>
        /// Метод возвращает список типов топлива. 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<FuelTypeViewModel> GetAvaialableFuelTypeViewModels()
        {
            List<FuelTypeViewModel> models = new List<FuelTypeViewModel>
                {
                    new FuelTypeViewModel(FuelTypeId.Petrol, Resources.FuelType_Petrol),
                    new FuelTypeViewModel(FuelTypeId.Diesel, Resources.FuelType_Diesel),
                    new FuelTypeViewModel(FuelTypeId.Gas, Resources.FuelType_Gas),
                };

            return models;
        }

        #endregion

        #region UI Methods
        /// <summary>
        ///     Обрабатывает событие нажатия кнопки калибровки входа
        /// </summary>
        /// <param name="item"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalibrationCommandExecute(FuelLevelSensorItemViewModel item)
        {
            // Each step stops quietly when there is no row, no selection, or a selected sensor
            // that is not analog. Only analog inputs have a calibration table.
            if (item == null) return;

            SensorViewModel svm = item.SelectedSensor;

            if (svm == null) return;

            AnalogSensor sensor = svm.Sensor as AnalogSensor;

            if (sensor == null) return;

            CalibrationViewModel viewModel = new CalibrationViewModel(Unit, sensor, svm.CanEdit);
            // The dialog can flag a change before it closes. The calibration points themselves are
            // copied only when the dialog closes with OK.
            viewModel.PropertyChanged += (s, e) =>
                                                 {
                                                     if (e.PropertyName == "IsChanged")
                                                     {
                                                         IsChanged = true;
                                                     }
                                                 };

            DialogHelper.ShowWindow(
                new CalibrationView {Model = viewModel},
                viewModel,
                dialogResult =>
                    {
                        if (dialogResult == true)
                        {
                            // Replaces the whole point array on the sensor's calibration table.
                            // Cancelling leaves the table as it was.
                            sensor.CalibrationTable.SortedCalibrationPoints = viewModel.CalibrationPoints.ToArray();
                            IsChanged = true;
                        }
                    });
        }

        /// <summary>
        ///     Метод проверяет возможность использования кнопки калибровки входа
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CanCalibrate(FuelLevelSensorItemViewModel item)
        {
            // Drives CalibrationButtonVisible, so the button shows only for rows bound to an
            // analog sensor.
            if (item == null) return false;

            SensorViewModel svm = item.SelectedSensor;

            if (svm == null) return false;

            return svm.Sensor is AnalogSensor;
        }

        /// <summary>
        ///     Метод добавляет элемент на основе переебранного датчика и устанавливает его для
        ///     данного элемента
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddItem(SensorViewModel sensor, FuelLevelSensorItem settings)
        {
            // Numbers are 1-based and follow insertion order. InvalidateButtons uses Number ==
            // Items.Count to find the last row.
            int number = Items.Count + 1;
            FuelLevelSensorItemViewModel newItem =
                new FuelLevelSensorItemViewModel
                {
                    Number = number,
                    Settings = settings,
                    IsEnabled = settings.IsEnabled,
                    AvailableSensors = ItemsAvailableSensors,
                };
            // Picks the matching instance from the shared list so the combo box shows it as
            // selected. If nothing matches, SelectedSensor stays null.
            newItem.SelectedSensor = newItem.AvailableSensors.FirstOrDefault(item => item.HasSameSensor(sensor));
            // The handler is attached only after the initial selection, so building the row does
            // not run the duplicate check.
            Items.Add(newItem);

            newItem.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "IsChanged")
                    {
                        IsChanged = true;
                    }

                    if (e.PropertyName == "SelectedSensor")
                    {
                        // One analog input may be bound to only one row. A duplicate choice is
                        // replaced by the first sensor no row uses yet, and that assignment raises
                        // SelectedSensor again and re-enters this handler.
                        if (Items.Any(fls => fls != newItem && fls.SelectedSensor?.Sensor != null && fls.SelectedSensor.HasSameSensor(newItem.SelectedSensor)))
                        {
                            newItem.SelectedSensor = GetFirstFreeSensor() ?? _emptySensor;
                        }
                        else
                        {
                            // Only a unique choice is pushed to the sensor's Items. A row switched
                            // to "no sensor" is disabled as well.
                            UpdateLinkedSensors();
                            if (newItem.SelectedSensor.Sensor == null)
                            {
                                newItem.IsEnabled = false;
                            }

                            InvalidateButtons();
                        }
                    }

                    // Enabling a row whose sensor already belongs to another enabled row moves it
                    // to a free sensor. When none is free, it moves to the placeholder.
                    if (e.PropertyName == "IsEnabled" && newItem.IsEnabled)
                    {
                        if (Items.Any(item => item != newItem && item.IsEnabled && item.SelectedSensor?.HasSameSensor(newItem.SelectedSensor) == true))
                        {
                            newItem.SelectedSensor = GetFirstFreeSensor() ?? _emptySensor;
                        }
                    }
                };

            InvalidateButtons();
        }

        /// <summary>
        ///     Метод заполняет перечень настроек подсистемы на основе коллекции
        ///     элементов FuelLevelSensorItemViewModel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLinkedSensors()
        {
            // Rebuilds the sensor's Items array from the rows in order. Rows without settings are
            // skipped.
            List<FuelLevelSensorItem> items = new List<FuelLevelSensorItem>(Items.Count);

            foreach (FuelLevelSensorItemViewModel item in Items)
            {
                if (item != null && item.Settings != null)
                {
                    items.Add(item.Settings);
                }
            }

            FuelLevelSensor.Items = items.ToArray();
        }

        /// <summary>
        ///     Метод возвращает первый доступный сенсор
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SensorViewModel GetFirstFreeSensor()
        {
            // Returns the first real sensor that no row has selected. It returns null when all are
            // taken; the placeholder is never returned.
            return ItemsAvailableSensors.FirstOrDefault(s => s.Sensor != null && Items.All(i => i.SelectedSensor?.HasSameSensor(s) != true));
        }

        /// <summary>
        ///     Обрабатывает событие нажатия кнопки добавления входа
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCommandExecute()
        {
            // Besides this guard, the add button is shown only while rows are fewer than the real
            // sensors.
            if (Items.Count >= ItemsAvailableSensors.Count)
                return;

            // If every sensor is used, the first list entry is taken instead, which is the
            // placeholder.
            SensorViewModel item = GetFirstFreeSensor() ?? ItemsAvailableSensors.FirstOrDefault();
            if (item == null) return;

            FuelLevelSensorItem settings = new FuelLevelSensorItem(item.Sensor);
            AddItem(new SensorViewModel(item.Sensor, true), settings);

            UpdateLinkedSensors();

            InvalidateButtons();
        }

        /// <summary>
        ///     Обрабатывает событие нажатия кнопки удаления
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteCommandExecute(FuelLevelSensorItemViewModel item)
        {
            // At least one row always remains. The last row is removed; the delete button is shown
            // only on that row, so this is the row the user clicked.
            if (Items.Count <= 1) return;

            int index = Items.Count - 1;
            FuelLevelSensorItemViewModel model = Items.ElementAt(index);
            Items.Remove(model);

            UpdateLinkedSensors();

            InvalidateButtons();
        }

        /// <summary>
        ///     Метод определяет видимость кнопок управления элементами
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvalidateButtons()
        {
            foreach (FuelLevelSensorItemViewModel item in Items)
            {
                if (item != null)
                {
                    // Add and delete appear only on the last row. The list count minus one
                    // excludes the placeholder: with 3 analog inputs, add is offered while there
                    // are fewer than 3 rows.
                    item.AddButtonVisible = ItemsAvailableSensors != null &&
                                            Items.Count < ItemsAvailableSensors.Count - 1 && item.Number == Items.Count;

                    item.DeleteButtonVisible = ItemsAvailableSensors != null && Items.Count > 1 &&
                                               item.Number == Items.Count;

                    item.CalibrationButtonVisible = CanCalibrate(item);
                }
            }

            // Every button refresh also marks the settings as changed.
            IsChanged = true;
        }

        /// <summary>
        ///     Обрабатывает событие нажатия кнопки настройки алгоритма
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAlgorithmSettingsCommandExecute()
        {
            FuelAlgorithmSettingsView editControl = new FuelAlgorithmSettingsView();
            // The dialog receives the current IxvoZoSettings and the unit name. Any property
            // change in the dialog marks this model as changed, but the settings are stored only
            // on OK.
            FuelAlgorithmSettingsViewModel viewModel = new FuelAlgorithmSettingsViewModel(FuelLevelSensor.IxvoZoSettings, Unit.Name);

            viewModel.PropertyChanged += (s, e) => IsChanged = true;
            editControl.Model = viewModel;
            DialogHelper.ShowWindow(editControl, viewModel, dialogResult =>
                {
                    if (dialogResult == true)
                    {
                        FuelLevelSensor.IxvoZoSettings = viewModel.Settings;
                    }
                });
        }

        /// <summary>
        /// Открывает настройки расширенного режима алгоритма определения топлива
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAlgorithmExpertModeSettingsCommandExecute()
        {
            // The expert window opens where FUEL_EXPERT_MODE is defined; elsewhere the command does
            // nothing.
#if FUEL_EXPERT_MODE
            // Any failure while building or showing the expert window is passed to ExceptionPolicy
            // instead of reaching the caller.
            try
            {
                FuelAlgorithmExpertModeSettingsViewModel viewModel = new FuelAlgorithmExpertModeSettingsViewModel(Unit.UnitId, FuelLevelSensor);
                FuelAlgorithmExpertModeSettingsView editControl = new FuelAlgorithmExpertModeSettingsView()
                    {
                        ViewModel = viewModel
                    };

                // The window is built here rather than through DialogHelper. It is modal, owned by
                // the main window, and opens maximized.
                BitmapImage iconSource = new BitmapImage(new Uri(@"pack://application:,,,/Resources/Scout16.ico"));

                Window settingsWindow = new Window
                    {
                        Title = "Настройки расширенного режима работы алгоритма",
                        Content = editControl,
                        Icon = iconSource,
                        ShowInTaskbar = false,
                        Owner = Application.Current.MainWindow,
                        ResizeMode = ResizeMode.CanResize,
                        WindowState = WindowState.Maximized,
                        VerticalContentAlignment = VerticalAlignment.Stretch,
                        HorizontalContentAlignment = HorizontalAlignment.Stretch,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    };

                // The view model reports completion itself. The window is closed on both OK and
                // cancel, and custom settings are replaced only on OK.
                viewModel.Completed += (sender, args) =>
                    {
                        if (args.DialogResult == true)
                        {
                            FuelLevelSensor.FuelCustomSettings = new FuelCustomSettings(viewModel.GetCustomSettings());
                            IsChanged = true;
                        }

                        settingsWindow.Close();
                    };

                settingsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionPolicy.Instance.HandleException(ex);
            }
#endif

        }

        #endregion
        
        #region Public Methods

        /// <summary>
        ///     Метод обновляет данные датчика
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSensors()
        {
            // Raises all property notifications again on each entry of the input and allowing
            // lists, so bound views pick up changes to the sensors.
            foreach (SensorViewModel sensor in ItemsAvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }

            foreach (SensorViewModel sensor in AllowingAvaialableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Validation indexer for data binding. A null column name validates the whole object, and
        /// only the transition interval is checked.
        /// </summary>
        public override string this[string columnName]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if ((columnName == null) ||
                    (columnName == "AllowingSensorTransitionIntervalSeconds"))
                {
                    if (!AllowingTransitionIntervalIsValid)
                    {
                        return AllowingTransitionIntervalInvalidText;
                    }
                }

                return null;
            }
        }

        #endregion


        #region Properties

        /// <summary>
        ///     Объект мониторинга
        /// </summary>
        public UnitViewModel Unit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        ///     Профиль
        /// </summary>
        public TerminalProfileDto TerminalProfile { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        ///     Датчик уровня топлива
        /// </summary>
        public FuelLevelSensor FuelLevelSensor { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        ///     Перечень датчиков, доступных для обработки
        /// </summary>
        public ObservableCollection<SensorViewModel> ItemsAvailableSensors { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        ///     Коллекция логических сенсоров ускорения
        /// </summary>
        public ObservableCollection<SensorViewModel> AccelerationAvailableSensors { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Список сенсоров для выбора разрешения
        /// </summary>
        public ObservableCollection<SensorViewModel> AllowingAvaialableSensors { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Коллекция видов ДУТ
        /// </summary>
        public ObservableCollection<FuelTankTypeViewModel> AvaialableTankTypes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        private FuelTankTypeViewModel _selectedTankType;

        /// <summary>
        /// Выбранный вид ДУТа
        /// </summary>
        public FuelTankTypeViewModel SelectedTankType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedTankType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == null)
                {
                    return;
                }

                // Comparison is by id. Choosing another view model with the same id neither writes
                // to the sensor nor marks a change.
                if (_selectedTankType != null && _selectedTankType.FuelTankTypeId == value.FuelTankTypeId)
                {
                    return;
                }

                _selectedTankType = value;

                FuelLevelSensor.FuelTankType = _selectedTankType.FuelTankTypeId;

                RaisePropertyChanged(() => SelectedTankType);
                IsChanged = true;
            }
        }

        private FuelTankTypeViewModel _emptyTankType;

        /// <summary>
        /// Коллекция видов топлива
        /// </summary>
        public ObservableCollection<FuelTypeViewModel> AvaialableFuelTypes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        private FuelTypeViewModel _selectedFuelType;

        /// <summary>
        /// Выбранный вид топлива
        /// </summary>
        public FuelTypeViewModel SelectedFuelType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedFuelType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == null)
                {
                    return;
                }

                // Comparison is by id. A new type also refreshes IsGasPreferencesEnabled, which
                // depends on it.
                if (_selectedFuelType != null && _selectedFuelType.FuelTypeId == value.FuelTypeId)
                {
                    return;
                }

                _selectedFuelType = value;

                FuelLevelSensor.FuelType = _selectedFuelType.FuelTypeId;

                RaisePropertyChanged(() => SelectedFuelType);
                RaisePropertyChanged(() => IsGasPreferencesEnabled);
            }
        }

        private double _fuelMovementConsumptionRateLPerHourSummer;

        /// <summary>
        /// Расход топива при движении, л/ч. Для лета.
        /// </summary>
        public double FuelMovementConsumptionRateLPerHourSummer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fuelMovementConsumptionRateLPerHourSummer; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The value goes to the sensor first, then to the field shown in the view.
                FuelLevelSensor.SetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.MovementLPerHourSummer, value);

                _fuelMovementConsumptionRateLPerHourSummer = value;
                RaisePropertyChanged(() => FuelMovementConsumptionRateLPerHourSummer);
            }
        }

        private double _fuelLoadedMovementConsumptionRateLPerHourSummer;

        /// <summary>
        /// Расход топлива при движении с грузом, л/ч. Для лета.
        /// </summary>
        public double FuelLoadedMovementConsumptionRateLPerHourSummer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fuelLoadedMovementConsumptionRateLPerHourSummer; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FuelLevelSensor.SetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.LoadedMovementLPerHourSummer, value);

                _fuelLoadedMovementConsumptionRateLPerHourSummer = value;
                RaisePropertyChanged(() => FuelLoadedMovementConsumptionRateLPerHourSummer);
            }
        }

        private double _fuelIdleConsumptionRateLPerHourSummer;

        /// <summary>
        /// Расход топлива во время простоя, л/ч. Для лета.
        /// </summary>
        public double FuelIdleConsumptionRateLPerHourSummer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fuelIdleConsumptionRateLPerHourSummer; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FuelLevelSensor.SetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.lIdleRateLPerHourSummer, value);

                _fuelIdleConsumptionRateLPerHourSummer = value;
                RaisePropertyChanged(() => FuelIdleConsumptionRateLPerHourSummer);
            }
        }

        private double _fuelMovementConsumptionRateLPerHourWinter;

        /// <summary>
        /// Расход топлива при движении, л/ч. Для зимы.
        /// </summary>
        public double FuelMovementConsumptionRateLPerHourWinter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fuelMovementConsumptionRateLPerHourWinter; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FuelLevelSensor.SetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.MovementLPerHourWinter, value);

                _fuelMovementConsumptionRateLPerHourWinter = value;
                RaisePropertyChanged(() => FuelMovementConsumptionRateLPerHourWinter);
            }
        }

        private double _fuelLoadedMovementConsumptionRateLPerHourWinter;

        /// <summary>
        /// Расход топлива при движении с грузом, л/ч. Для зимы.
        /// </summary>
        public double FuelLoadedMovementConsumptionRateLPerHourWinter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fuelLoadedMovementConsumptionRateLPerHourWinter; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FuelLevelSensor.SetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.LoadedMovementLPerHourWinter, value);

                _fuelLoadedMovementConsumptionRateLPerHourWinter = value;
                RaisePropertyChanged(() => FuelLoadedMovementConsumptionRateLPerHourWinter);
            }
        }

        private double _fuelIdleConsumptionRateLPerHourWinter;

        /// <summary>
        /// Расход топлива во время простоя, л/ч. Для зимы.
        /// </summary>
        public double FuelIdleConsumptionRateLPerHourWinter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fuelIdleConsumptionRateLPerHourWinter; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FuelLevelSensor.SetFuelConsumptionRateSettings(FuelLevelSensor.FuelConsumptionRates.lIdleRateLPerHourWinter, value);

                _fuelIdleConsumptionRateLPerHourWinter = value;
                RaisePropertyChanged(() => FuelIdleConsumptionRateLPerHourWinter);
            }
        }

        /// <summary>
        /// Минимальное значение для расхода топлива, л/ч. 
        /// </summary>
        public double MinConsumptionRatePerHourValue
        {
            // Together with the maximum and the step below, this defines the editing range for the
            // consumption rates: 0 to 100000 l/h in steps of 0.1.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        /// <summary>
        /// Максимальное значение для расхода топлива, л/ч. 
        /// </summary>
        public double MaxConsumptionRatePerHourValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 100000; }
        }

        /// <summary>
        /// Шаг изменения значения для расхода топлива, л/ч. 
        /// </summary>
        public double SmallChangeConsumptionRatePerHourValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0.1; }
        }

        /// <summary>
        /// Определяет, доступны ли для редактирования настройки, относящиеся к выбранному типу топлива - газ.
        /// </summary>
        public bool IsGasPreferencesEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SelectedFuelType != null && SelectedFuelType.FuelTypeId == Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel.FuelTypeId.Gas; }
        }

        private SensorViewModel _selectedAllowingSensor;

        /// <summary>
        /// Выбранный сенсор для разрешения алгоритма
        /// </summary>
        public SensorViewModel SelectedAllowingSensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedAllowingSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Equality goes through HasSameSensor. A different view model wrapping the same
                // sensor counts as no change.
                if (_selectedAllowingSensor != null && _selectedAllowingSensor.HasSameSensor(value))
                {
                    return;
                }

                // Null is stored as the placeholder, so the field is never null after the first
                // assignment.
                _selectedAllowingSensor = value ?? _emptySensor;

                if ((value != null) &&
                    (value != _emptySensor))
                {
                    // Choosing a real sensor while no interval is set fills in the sensor's
                    // default interval, rounded to whole seconds.
                    if (!AllowingSensorTransitionIntervalSeconds.HasValue)
                    {
                        AllowingSensorTransitionIntervalSeconds = (int)Math.Round(FuelLevelSensor.DefaultAllowingTransitionInterval.TotalSeconds);
                    }
                }

                // Assigned through an "as" cast, so a selected sensor that is not Sensor<bool>
                // leaves AllowingSensor null, as the placeholder does.
                FuelLevelSensor.AllowingSensor = !_selectedAllowingSensor.HasSameSensor(_emptySensor) ? _selectedAllowingSensor.Sensor as Sensor<bool> : null;

                RaisePropertyChanged(() => SelectedAllowingSensor);
                // Enabling the interval depends on the selection, so it is re-raised here.
                RaisePropertyChanged(() => AllowingTransitionIntervalIsEnabled);

                IsChanged = true;
            }
        }

        private SensorViewModel _selectedAccelerationSensor;

        /// <summary>
        /// Выбранный сенсор ускорения
        /// </summary>
        public SensorViewModel SelectedAccelerationSensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedAccelerationSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_selectedAccelerationSensor != null && _selectedAccelerationSensor.HasSameSensor(value))
                {
                    return;
                }

                // Null is stored as the placeholder. The sensor receives the AccelerationSensor
                // only for a real selection of that type, and null otherwise.
                _selectedAccelerationSensor = value ?? _emptySensor;

                FuelLevelSensor.AccelerationSensor = !_selectedAccelerationSensor.HasSameSensor(_emptySensor) ? _selectedAccelerationSensor.Sensor as AccelerationSensor : null;

                RaisePropertyChanged(() => SelectedAccelerationSensor);
                IsChanged = true;
            }
        }

        private int? _allowingSensorTransitionIntervalSeconds;

        /// <summary>
        /// Максимальный интервал прерывания датчика разрешения алгоритма.
        /// </summary>
        public int? AllowingSensorTransitionIntervalSeconds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowingSensorTransitionIntervalSeconds; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null value is not stored and the previous number stays. Only the error text is
                // refreshed.
                if (_allowingSensorTransitionIntervalSeconds == value)
                {
                    return;
                }

                if (value.HasValue)
                {
                    _allowingSensorTransitionIntervalSeconds = value;

                    // An out-of-range value is kept for display and validation but not written to
                    // the sensor. For example, 3600 stays in the field while the sensor keeps its
                    // previous interval.
                    if (AllowingTransitionIntervalIsValid)
                    {
                        FuelLevelSensor.AllowingSensorTransitionInterval = TimeSpan.FromSeconds(value.Value);
                    }

                    IsChanged = true;
                }

                RaisePropertyChanged(() => AllowingTransitionIntervalInvalidText);
            }
        }

        /// <summary>
        /// Верхнее ограничение интервала разрешения алгоритма. Секунды.
        /// </summary>
        public int AllowingTransitionIntervalMaxValue
        {
            // The range is 0 to 3599 seconds, just under one hour.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 3599; }
        }

        /// <summary>
        /// Нижнее ограничение интервала разрешения алгоритма. Секунды.
        /// </summary>
        public int AllowingTransitionIntervalMinValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        /// <summary>
        /// Проверяет корректность интервала разрешения алгоритма датчика уровня топлива
        /// </summary>
        public bool AllowingTransitionIntervalIsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An empty interval counts as invalid even when no allowing sensor is chosen.
                if (!_allowingSensorTransitionIntervalSeconds.HasValue)
                {
                    return false;
                }

                if (AllowingTransitionIntervalMinValue <= _allowingSensorTransitionIntervalSeconds.Value &&
                    _allowingSensorTransitionIntervalSeconds.Value <= AllowingTransitionIntervalMaxValue)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Определяет, доступно ли редактирование интервала разрешения алгоритма
        /// </summary>
        public bool AllowingTransitionIntervalIsEnabled
        {
            // Editing is allowed only while a real allowing sensor is selected. This compares by
            // reference against the placeholder.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SelectedAllowingSensor != null && (SelectedAllowingSensor != _emptySensor); }
        }

        /// <summary>
        /// Представляет интервал разрешения алгоритма датчика уровня топлива
        /// как строку отображающую текущее состояние
        /// </summary>
        public string AllowingTransitionIntervalInvalidText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the message for an empty, too small or too large value, and null when
                // the value is valid. The indexer uses this text for its error.
                if (!_allowingSensorTransitionIntervalSeconds.HasValue)
                {
                    return string.Format("{0}. Допустимые значения {1}..{2}",
                        Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty,
                        AllowingTransitionIntervalMinValue,
                        AllowingTransitionIntervalMaxValue);
                }
                else if (_allowingSensorTransitionIntervalSeconds.Value < AllowingTransitionIntervalMinValue)
                {
                    return string.Format("{0}. Допустимые значения от {1}",
                        Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall,
                        AllowingTransitionIntervalMinValue);
                }
                else if (_allowingSensorTransitionIntervalSeconds.Value > AllowingTransitionIntervalMaxValue)
                {
                    return string.Format("{0}. Допустимые значения до {1}",
                        Resources.FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge,
                        AllowingTransitionIntervalMaxValue);
                }

                return null;
            }
        }

        public ObservableCollection<FuelLevelSensorItemViewModel> Items { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        ///     Команда добавления элемента
        /// </summary>
        public DelegateCommand AddCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        ///     Команда удаления элемента
        /// </summary>
        public DelegateCommand<FuelLevelSensorItemViewModel> DeleteCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        ///     Команда перехода к калибровке элемента
        /// </summary>
        public DelegateCommand<FuelLevelSensorItemViewModel> CalibrationCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public DelegateCommand ShowAlgorithmSettingsCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public bool IsExpertModeButtonVisibile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
        }

        public bool IsExpertModeCheckboxVisibile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reads and writes the sensor directly. There is no backing field and no equality check,
        /// so any assignment marks a change.
        /// </summary>
        public bool UseExpertMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FuelLevelSensor.UseExpertMode; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                FuelLevelSensor.UseExpertMode = value;
                RaisePropertyChanged(() => UseExpertMode);
                IsChanged = true;
            }
        }

        public DelegateCommand ShowAlgorithmExpertModeSettingsCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        #endregion
    }
}
