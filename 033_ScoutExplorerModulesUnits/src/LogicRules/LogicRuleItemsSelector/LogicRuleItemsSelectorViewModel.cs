/*
 * Builds the picker from which items are added to a logic rule. Enabled sensors that report a bool
 * value are split into universal and other logical sensors, and each driver enum value gets a
 * localized entry. Each of the three commands marks the picked entry as used, updates the matching
 * CanSelect flag and hands a new rule item to the callback given at construction. The constructor
 * taking existing rule items replays them to mark entries already in the rule. ResetItem undoes a
 * mark, so the owner must call it for each removed item to keep the flags in step. Sensor entries
 * match rule items by number and type, not by reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems;
using Scout.Explorer.Modules.Units.LogicRules.LogicRuleItemsSelector.SelectorItems;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Platform.Domain.Units.LogicRules.Items.Driver;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Universal;

namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItemsSelector
{
    public sealed class LogicRuleItemsSelectorViewModel : ViewModelBase
    {
        /// <summary>
        /// Value type a sensor must report to be offered. It is set to bool in the static
        /// constructor, so sensors with any other value type are filtered out.
        /// </summary>
        private static readonly Type SensorValueTypeForLogicRules;

        /// <summary>
        /// Passed to every rule item this picker creates.
        /// </summary>
        private readonly bool _isReadOnly;
        /// <summary>
        /// Receives each new rule item. It may be null, in which case a selection only updates this
        /// picker's own state.
        /// </summary>
        private readonly Action<ILogicRuleItemViewModel> _onLogicRuleItemSelectedCallback;

        /// <summary>
        /// A sensor flag stays true while at least one entry of its kind is unmarked. The driver
        /// flag is false while any driver value is in the rule.
        /// </summary>
        private bool _canSelectLogicalSensor;
        private bool _canSelectUniversalSensor;
        private bool _canSelectDriver;

        public ObservableCollection<SelectorSensorItemViewModel> LogicalSensors { get; set; }

        public ObservableCollection<SelectorSensorItemViewModel> UniversalSensors { get; set; }

        public ObservableCollection<SelectorDriverItemViewModel> DriverValues { get; set; }

        public bool CanSelectLogicalSensor
        {
            get => _canSelectLogicalSensor;
            set
            {
                _canSelectLogicalSensor = value;
                RaisePropertyChanged(nameof(CanSelectLogicalSensor));
            }
        }

        public bool CanSelectUniversalSensor
        {
            get => _canSelectUniversalSensor;
            set
            {
                _canSelectUniversalSensor = value;
                RaisePropertyChanged(nameof(CanSelectUniversalSensor));
            }
        }

        public bool CanSelectDriver
        {
            get => _canSelectDriver;
            set
            {
                _canSelectDriver = value;
                RaisePropertyChanged(nameof(CanSelectDriver));
            }
        }

        public DelegateCommand<SelectorSensorItemViewModel> SelectLogicalSensorCommand { get; }
        public DelegateCommand<SelectorSensorItemViewModel> SelectUniversalSensorCommand { get; }
        public DelegateCommand<SelectorDriverItemViewModel> SelectDriverCommand { get; }

        /// <summary>
        /// Leaves all lists empty, the callback null and all three flags false, so nothing is
        /// offered or reported.
        /// </summary>
        public LogicRuleItemsSelectorViewModel()
        {
            this.LogicalSensors = new ObservableCollection<SelectorSensorItemViewModel>();
            this.UniversalSensors = new ObservableCollection<SelectorSensorItemViewModel>();
            this.DriverValues = new ObservableCollection<SelectorDriverItemViewModel>();

            SelectLogicalSensorCommand = new DelegateCommand<SelectorSensorItemViewModel>(SelectLogicalSensorItem);
            SelectUniversalSensorCommand = new DelegateCommand<SelectorSensorItemViewModel>(SelectUniversalSensorItem);
            SelectDriverCommand = new DelegateCommand<SelectorDriverItemViewModel>(SelectDriverItem);
        }

        public LogicRuleItemsSelectorViewModel(SensorCollection sensors, Action<ILogicRuleItemViewModel> onLogicRuleItemSelectedCallback,
            bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            _onLogicRuleItemSelectedCallback = onLogicRuleItemSelectedCallback;

            // A null collection yields an empty array, which leaves both sensor lists empty and
            // their flags false.
            var sensorsArray = sensors?.GetLogicalSensors() ?? new Sensor[0];
            var logicalSensors = new List<SelectorSensorItemViewModel>(sensorsArray.Length);
            var universalSensors = new List<SelectorSensorItemViewModel>(sensorsArray.Length);
            foreach (var sensor in sensorsArray)
            {
                // Skips null entries, sensors whose value type is not bool, and disabled sensors.
                if (sensor is null
                    || sensor.ValueType != SensorValueTypeForLogicRules
                    || !sensor.IsEnabled)
                {
                    continue;
                }

                // Either the manager instance or the sensor info may be null, and names then fall
                // back to empty text.
                var sensorInfo = SensorManager.Instance?.GetSensorInfo(sensor.SensorType);
                if (sensor.SensorType == SensorType.UniversalSensor)
                {
                    // A sensor whose type is universal but which is not a UniversalSensor instance
                    // is dropped, not listed as logical, because of the continue below.
                    if (sensor is UniversalSensor universalSensor)
                    {
                        // Prefers the sensor's individual name, then the default name for its
                        // number, then empty text.
                        var displayName = universalSensor.IndividualName
                                          ?? sensorInfo?.GetDefaultName(sensor.Number)
                                          ?? string.Empty;
                        var universalSensorViewModel = new SelectorSensorItemViewModel(
                            universalSensor.Number,
                            universalSensor.SensorType,
                            displayName);

                        universalSensors.Add(universalSensorViewModel);
                    }

                    continue;
                }

                // Logical sensors only get the default name for their number.
                var logicalSensorName = sensorInfo?.GetDefaultName(sensor.Number) ?? string.Empty;
                var logicalSensorViewModel = new SelectorSensorItemViewModel(
                    sensor.Number,
                    sensor.SensorType,
                    logicalSensorName);

                logicalSensors.Add(logicalSensorViewModel);
            }

            // Each value of the driver enum, in declared order, becomes an entry whose text comes
            // from ConvertToString.
            var values = Enum.GetValues(typeof(LogicRuleItemDriverValue));
            var driverValues = new List<SelectorDriverItemViewModel>(values.Length);
            foreach (var value in values)
            {
                var displayText = ConvertToString((LogicRuleItemDriverValue)value);
                var driverViewModel = new SelectorDriverItemViewModel((LogicRuleItemDriverValue)value, displayText);
                driverValues.Add(driverViewModel);
            }

            LogicalSensors = new ObservableCollection<SelectorSensorItemViewModel>(logicalSensors);
            UniversalSensors = new ObservableCollection<SelectorSensorItemViewModel>(universalSensors);
            DriverValues = new ObservableCollection<SelectorDriverItemViewModel>(driverValues);

            SelectLogicalSensorCommand = new DelegateCommand<SelectorSensorItemViewModel>(SelectLogicalSensorItem);
            SelectUniversalSensorCommand = new DelegateCommand<SelectorSensorItemViewModel>(SelectUniversalSensorItem);
            SelectDriverCommand = new DelegateCommand<SelectorDriverItemViewModel>(SelectDriverItem);

            // The fields are set directly, so no change notification fires during construction.
            // For example, zero qualifying universal sensors makes CanSelectUniversalSensor false.
            // Driver selection always starts enabled.
            _canSelectLogicalSensor = this.LogicalSensors.Count > 0;
            _canSelectUniversalSensor = this.UniversalSensors.Count > 0;
            _canSelectDriver = true;
        }

        public LogicRuleItemsSelectorViewModel(SensorCollection sensors, ICollection<ILogicRuleItemViewModel> logicRuleItems,
            Action<ILogicRuleItemViewModel> onLogicRuleItemSelectedCallback, bool isReadOnly)
            : this(sensors, onLogicRuleItemSelectedCallback, isReadOnly)
        {
            // logicRuleItems must not be null. Each existing item marks its matching entry as
            // used, and a driver item disables driver selection. An item with no matching entry,
            // such as a sensor filtered out above, changes nothing.
            foreach (var item in logicRuleItems)
            {
                switch (item)
                {
                    case DriverValueItemViewModel _:
                        this.CanSelectDriver = false;
                        break;
                    case LogicalSensorItemViewModel _:
                        // Stops at the first match and recomputes the flag. With two logical
                        // entries and one already marked, the flag stays true until the second is
                        // marked.
                        foreach (var viewModel in this.LogicalSensors)
                            if (viewModel.Equals(item))
                            {
                                viewModel.IsAddedToLogicRule = true;
                                this.CanSelectLogicalSensor = CanAddAnySensor(this.LogicalSensors);
                                break;
                            }

                        break;
                    case UniversalSensorItemViewModel _:
                        foreach (var viewModel in this.UniversalSensors)
                            if (viewModel.Equals(item))
                            {
                                viewModel.IsAddedToLogicRule = true;
                                this.CanSelectUniversalSensor = CanAddAnySensor(this.UniversalSensors);
                                break;
                            }

                        break;
                }
            }
        }

        /// <summary>
        /// Reverses a selection when an item leaves the rule. Any driver item re-enables driver
        /// choice. A sensor item unmarks its matching entry and recomputes that list's flag, and an
        /// unmatched item changes nothing.
        /// </summary>
        public void ResetItem(ILogicRuleItemViewModel logicRuleItem)
        {
            if (logicRuleItem is DriverValueItemViewModel)
            {
                this.CanSelectDriver = true;
                return;
            }

            if (logicRuleItem is LogicalSensorItemViewModel)
            {
                foreach (var viewModel in this.LogicalSensors)
                    if (viewModel.Equals(logicRuleItem))
                    {
                        viewModel.IsAddedToLogicRule = false;
                        this.CanSelectLogicalSensor = CanAddAnySensor(this.LogicalSensors);
                        break;
                    }
            }
            else if (logicRuleItem is UniversalSensorItemViewModel)
            {
                foreach (var viewModel in this.UniversalSensors)
                    if (viewModel.Equals(logicRuleItem))
                    {
                        viewModel.IsAddedToLogicRule = false;
                        this.CanSelectUniversalSensor = CanAddAnySensor(this.UniversalSensors);
                        break;
                    }
            }
        }

        /// <summary>
        /// The entry is marked before the callback runs, so the flag already reflects the pick when
        /// the owner reacts. The sensor parameter must not be null.
        /// </summary>
        private void SelectLogicalSensorItem(SelectorSensorItemViewModel sensor)
        {
            sensor.IsAddedToLogicRule = true;
            this.CanSelectLogicalSensor = CanAddAnySensor(this.LogicalSensors);
            var newItem = new LogicalSensorItemViewModel(sensor.Number, sensor.Type, sensor.SelectorItemDisplayText, _isReadOnly);
            _onLogicRuleItemSelectedCallback?.Invoke(newItem);
        }

        private void SelectUniversalSensorItem(SelectorSensorItemViewModel sensor)
        {
            sensor.IsAddedToLogicRule = true;
            this.CanSelectUniversalSensor = CanAddAnySensor(this.UniversalSensors);
            // The new item carries the same number, type and display text as the entry, so
            // ResetItem can later match it back to this entry.
            var newItem = new UniversalSensorItemViewModel(sensor.Number, sensor.Type, sensor.SelectorItemDisplayText, _isReadOnly);
            _onLogicRuleItemSelectedCallback?.Invoke(newItem);
        }

        private void SelectDriverItem(SelectorDriverItemViewModel driver)
        {
            // Only one driver value can be in a rule. Any pick disables the whole driver list
            // until ResetItem receives a driver item.
            this.CanSelectDriver = false;
            var newItem = new DriverValueItemViewModel(driver.Value, _isReadOnly);
            _onLogicRuleItemSelectedCallback?.Invoke(newItem);
        }

        /// <summary>
        /// Returns true if any entry is still unmarked. An empty list gives false.
        /// </summary>
        private static bool CanAddAnySensor(ObservableCollection<SelectorSensorItemViewModel> sensors)
        {
            foreach (var sensor in sensors)
                if (!sensor.IsAddedToLogicRule)
                    return true;

            return false;
        }

        /// <summary>
        /// Maps the four named driver values to localized resource text. Any other value gets empty
        /// text.
        /// </summary>
        private static string ConvertToString(LogicRuleItemDriverValue driverValue)
        {
            switch (driverValue)
            {
                case LogicRuleItemDriverValue.None:
                    return Resources.LogicRules_ValueText_Driver_None;

                case LogicRuleItemDriverValue.Any:
                    return Resources.LogicRules_ValueText_Driver_Any;

                case LogicRuleItemDriverValue.Unknown:
                    return Resources.LogicRules_ValueText_Driver_Unknown;

                case LogicRuleItemDriverValue.Correct:
                    return Resources.LogicRules_ValueText_Driver_Correct;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Runs once, before the class is first used, so the filter in the constructor always sees
        /// the bool type.
        /// </summary>
        static LogicRuleItemsSelectorViewModel()
        {
            SensorValueTypeForLogicRules = typeof(bool);
        }
    }
}
