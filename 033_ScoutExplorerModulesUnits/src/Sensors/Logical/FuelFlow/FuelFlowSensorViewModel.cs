/*
 * Edits the list of sensor rows of a fuel-flow sensor and keeps the underlying FuelFlowSensor
 * model in step with them. The constructor builds the selectable sensor lists and creates one row
 * per stored item, or a single disabled empty row when none are stored. Each row's property-change
 * handler rejects duplicate sensor choices and marks the model changed. After every add, delete,
 * sensor change or calibration, UpdateLinkedSensors rebuilds FuelFlowSensor.Items from the rows'
 * settings. InvalidateButtons then decides which row shows the add, delete and calibration
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelCounting;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlow;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Platform.Domain.Units;


namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelFlow
{
    public class FuelFlowSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }
        public FuelFlowSensor FuelFlowSensor { get; private set; }
        /// <summary>
        /// Rows pick from this list: the shared empty entry first, then one entry per analog sensor
        /// of the terminal profile.
        /// </summary>
        public ObservableCollection<SensorViewModel> ItemsAvailableSensors { get; set; }

        /// <summary>
        /// Плотность топлива.
        /// </summary>        
        public double FuelDensity
        {
            get
            {
                return FuelFlowSensor.FuelDensity;
            }
            set
            {
                // Writes straight through to the model, so the value needs no separate save step.
                FuelFlowSensor.FuelDensity = value;
                RaisePropertyChanged(nameof(FuelDensity));
                IsChanged = true;
            }
        }

        /// <summary>
        /// Флаг использования плотности топлива.
        /// </summary>        
        public bool UseFuelDensity
        {
            get
            {
                return FuelFlowSensor.UseFuelDensity;
            }
            set
            {
                FuelFlowSensor.UseFuelDensity = value;
                RaisePropertyChanged(nameof(UseFuelDensity));
                IsChanged = true;
            }
        }

        /// <summary>
        /// The shared empty entry followed by the profile's discrete sensors.
        /// </summary>
        public ObservableCollection<SensorViewModel> AllowingAvaialableSensors { get; private set; }

        public ObservableCollection<FuelFlowSensorItemViewModel> Items { get; private set; }

        public DelegateCommand AddCommand { get; private set; }

        public DelegateCommand<FuelFlowSensorItemViewModel> DeleteCommand { get; private set; }

        public DelegateCommand<FuelFlowSensorItemViewModel> CalibrationCommand { get; private set; }

        private void OnCalibration(FuelFlowSensorItemViewModel sensorItem)
        {
            if (sensorItem == null)
                return;
            var sensor = sensorItem.SelectedSensor;

            if (sensor == null)
                return;
            // The cast assumes an analog sensor; the calibration button is only shown when
            // CanCalibrate confirms the selected sensor is an AnalogSensor.
            var viewModel = new FuelCountingCalibrationViewModel(Unit, TerminalProfile, (AnalogSensor)sensor.Sensor, sensorItem.ImpulseCountByLiter);
            var view = new FuelCountingCalibrationView { Model = viewModel };
            DialogHelper.ShowWindow(view, viewModel, dialogResult =>
            {
                if (dialogResult == true)
                {
                    // A calibration that returns no value stores 0 impulses per litre.
                    sensorItem.ImpulseCountByLiter = viewModel.ImpulseCountByLitre ?? 0;
                    UpdateLinkedSensors();
                }
            });
        }

        private void AddItem(SensorViewModel sensor, FuelFlowSensorItem settings)
        {
            // Row numbers are 1-based and stay contiguous, because OnDelete only ever removes the
            // last row.
            var number = Items.Count + 1;
            var newItem = new FuelFlowSensorItemViewModel
            {
                Number = number,
                AvailableSensors = ItemsAvailableSensors,
                Settings = settings,
                IsEnabled = settings.IsEnabled,
                SelectedSensor = ItemsAvailableSensors.FirstOrDefault(item => item.HasSameSensor(sensor))
            };
            Items.Add(newItem);
            newItem.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(newItem.IsChanged))
                    IsChanged = true;
                if (e.PropertyName == nameof(newItem.SelectedSensor))
                {
                    // Another row already holds this sensor, so the row is moved to the first free
                    // sensor or to the empty entry. Setting SelectedSensor raises this handler
                    // again, and the return avoids finishing the stale pass.
                    if (Items.Any(fls => fls != newItem && fls.SelectedSensor?.Sensor != null && fls.SelectedSensor.HasSameSensor(newItem.SelectedSensor)))
                    {
                        newItem.SelectedSensor = GetFirstFreeSensor() ?? _emptySensor;
                        return;
                    }
                    UpdateLinkedSensors();
                    newItem.CalibrationButtonVisible = CanCalibrate(newItem);
                    // A row with no sensor behind it cannot stay enabled.
                    if (newItem.SelectedSensor.Sensor == null)
                        newItem.IsEnabled = false;
                }
                // Enabling a row whose sensor is already used by another enabled row moves it to a
                // free sensor.
                if (e.PropertyName == nameof(newItem.IsEnabled) && newItem.IsEnabled &&
                    Items.Any(item => item != newItem && item.IsEnabled && item.SelectedSensor?.HasSameSensor(newItem.SelectedSensor) == true))
                {
                    newItem.SelectedSensor = GetFirstFreeSensor() ?? _emptySensor;
                }
                if (e.PropertyName == nameof(newItem.UseCalibration))
                    UpdateLinkedSensors();
            };
            InvalidateButtons();
        }

        private void UpdateLinkedSensors()
        {
            // Rows with null settings are skipped, so the model's array can be shorter than Items;
            // otherwise it keeps row order.
            var items = new List<FuelFlowSensorItem>(Items.Count);
            foreach (var item in Items)
            {
                if (item?.Settings == null)
                    continue;
                items.Add(item.Settings);
            }
            FuelFlowSensor.Items = items.ToArray();
        }

        readonly SensorViewModel _emptySensor;

        public SensorViewModel GetFirstFreeSensor()
        {
            // Returns null when every real sensor is taken. The empty entry never counts, because
            // its Sensor is null.
            return ItemsAvailableSensors.FirstOrDefault(s => s.Sensor != null && Items.All(i => i.SelectedSensor?.HasSameSensor(s) != true));
        }

        private void OnAdd()
        {
            // ItemsAvailableSensors also holds the empty entry, so this limit is one above the
            // number of analog sensors.
            if (Items.Count >= ItemsAvailableSensors.Count)
                return;

            var sensor = GetFirstFreeSensor() ?? _emptySensor;
            // When no sensor is free, the new row is built with the empty entry's null sensor.
            var fuelFlowSensorItem = new FuelFlowSensorItem(sensor.Sensor);

            AddItem(new SensorViewModel(sensor.Sensor, true), fuelFlowSensorItem);
            UpdateLinkedSensors();
            InvalidateButtons();
        }

        private void OnDelete(FuelFlowSensorItemViewModel obj)
        {
            // At least one row always remains.
            if (Items.Count <= 1)
                return;
            // The last row is removed whatever row the command passes in, which keeps the
            // numbering contiguous.
            var index = Items.Count - 1;

            var item = Items.ElementAt(index);
            Items.Remove(item);

            UpdateLinkedSensors();
            InvalidateButtons();
        }

        public void InvalidateButtons()
        {
            foreach (var item in Items)
            {
                // Only the last row shows Add, and only while rows are fewer than the analog
                // sensors. Example: two analog sensors give a list count of 3, so Add is shown for
                // one row but hidden once there are two rows.
                item.AddButtonVisible = ItemsAvailableSensors != null && Items.Count < ItemsAvailableSensors.Count - 1 && item.Number == Items.Count;
                item.DeleteButtonVisible = ItemsAvailableSensors != null && Items.Count > 1 && item.Number == Items.Count;
                item.CalibrationButtonVisible = CanCalibrate(item);
            }
            // Any button refresh marks the editor changed, including the refreshes run from the
            // constructor.
            IsChanged = true;
        }

        private static bool CanCalibrate(FuelFlowSensorItemViewModel item)
        {
            if (item == null)
                return false;
            var sensorItem = item.SelectedSensor;
            if (sensorItem == null)
                return false;
            // A null Sensor, as on the empty entry, fails this test.
            return sensorItem.Sensor is AnalogSensor;
        }

        public FuelFlowSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, FuelFlowSensor fuelflowSensor)
        {
            AddCommand = new DelegateCommand(OnAdd);
            DeleteCommand = new DelegateCommand<FuelFlowSensorItemViewModel>(OnDelete);
            CalibrationCommand = new DelegateCommand<FuelFlowSensorItemViewModel>(OnCalibration);
            Unit = unit;
            TerminalProfile = terminalProfile;
            FuelFlowSensor = fuelflowSensor;
            Items = new ObservableCollection<FuelFlowSensorItemViewModel>();

            // This one instance heads both selectable lists and is the fallback whenever no free
            // sensor exists.
            _emptySensor = new SensorViewModel(null, false);

            var availableSensors = new List<SensorViewModel> { _emptySensor };
            availableSensors.AddRange(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            ItemsAvailableSensors = new ObservableCollection<SensorViewModel>(availableSensors);

            var allowingAvaialableSensors = new List<SensorViewModel> { _emptySensor };
            allowingAvaialableSensors.AddRange(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            AllowingAvaialableSensors = new ObservableCollection<SensorViewModel>(allowingAvaialableSensors);

            // Stored items are loaded as-is; the model array is not rebuilt here, because AddItem
            // does not call UpdateLinkedSensors.
            if (FuelFlowSensor.Items.Length > 0)
            {
                foreach (var item in FuelFlowSensor.Items)
                    AddItem(new SensorViewModel(item.Sensor, true), item);
            }
            else
            {
                // With nothing stored, one disabled row without a sensor is created so the editor
                // always shows a row.
                var fuelFlowSensorItem = new FuelFlowSensorItem(_emptySensor.Sensor)
                {
                    IsEnabled = false
                };
                AddItem(new SensorViewModel(null, true), fuelFlowSensorItem);
                UpdateLinkedSensors();
                InvalidateButtons();
            }
        }

        /// <summary>
        /// Raises change notifications for all properties of every selectable sensor, so bound
        /// views reread them.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var availableSensor in ItemsAvailableSensors)
                availableSensor.RaiseAllPropertiesChanged();
        }
    }
}
