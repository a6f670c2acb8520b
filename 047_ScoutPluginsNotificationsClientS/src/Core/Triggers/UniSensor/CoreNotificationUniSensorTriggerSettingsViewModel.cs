/*
 * View model for the uni-sensor trigger's parameters page, covering the minimum event duration, an
 * optional sensor-type filter, an optional name filter and the inside-geofence activation flag.
 * The constructor loads the selectable sensors from SensorManager and selects the one matching the
 * incoming filter. Setters of the validated properties call Validate, which keeps IsValid up to
 * date, and the string indexer supplies per-field error text to the view. The editor reads the
 * final values back through GetSensorTypeFilter, GetNameFilter, GetActivationFilter and
 * MinDuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Infrastructure.Client.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.UniSensor
{
    public class CoreNotificationUniSensorTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        /// <summary>
        /// Wraps a null sensor info and is always placed first in the list, which makes it the
        /// fallback selection.
        /// </summary>
        private readonly CoreNotificationUniSensorTriggerSensorViewModel _doNotFilterSensorItem;

        private CoreNotificationUniSensorTriggerSensorViewModel _selectedFilterSensor;
        private ObservableCollection<CoreNotificationUniSensorTriggerSensorViewModel> _availableFilterSensors;

        private TimeSpan? _minDuration;
        private bool _useNameFilter;
        private string _nameFilter;
        private bool _isTriggeringOnlyInsideGeofences;

        public CoreNotificationUniSensorTriggerSensorViewModel SelectedFilterSensor
        {
            get => _selectedFilterSensor;
            set
            {
                _selectedFilterSensor = value;
                RaisePropertyChanged("SelectedFilterSensor");
            }
        }

        public ObservableCollection<CoreNotificationUniSensorTriggerSensorViewModel> AvailableFilterSensors
        {
            get => _availableFilterSensors;
            set
            {
                _availableFilterSensors = value;
                RaisePropertyChanged("AvailableFilterSensors");
            }
        }

        public TimeSpan? MinDuration
        {
            get => _minDuration;
            set
            {
                _minDuration = value;
                Validate();
                RaisePropertyChanged("MinDuration");
            }
        }

        /// <summary>
        /// Inclusive bounds checked by ValidateMinDuration: 99:00:00 passes, while 99:00:01 fails.
        /// </summary>
        public TimeSpan? MinEventDurationMin => TimeSpan.FromSeconds(0);
        public TimeSpan? MinEventDurationMax => TimeSpan.FromHours(99);

        public bool UseNameFilter
        {
            get => _useNameFilter;
            set
            {
                // The NameFilter change is also raised here because the name field's validity
                // depends on this flag; while the flag is off, an empty name is accepted.
                _useNameFilter = value;
                Validate();
                RaisePropertyChanged("UseNameFilter");
                RaisePropertyChanged("NameFilter");
            }
        }

        public string NameFilter
        {
            get => _nameFilter;
            set
            {
                _nameFilter = value;
                Validate();
                RaisePropertyChanged("NameFilter");
            }
        }

        public CoreNotificationUniSensorTriggerSettingsViewModel(TimeSpan? minDuration, SensorType? sensorTypeFilter, string nameFilter, bool isTriggeringOnlyInsideGeofences)
        {
            // MinDuration is assigned before the name fields, so this first Validate still sees
            // UseNameFilter as false and judges only the duration.
            MinDuration = minDuration;
            IsTriggeringOnlyInsideGeofences = isTriggeringOnlyInsideGeofences;

            _doNotFilterSensorItem = new CoreNotificationUniSensorTriggerSensorViewModel(null);
            List<CoreNotificationUniSensorTriggerSensorViewModel> availableFilterSensors = _GetAvailableFilterSensors( _doNotFilterSensorItem );
            Dictionary<SensorType, CoreNotificationUniSensorTriggerSensorViewModel> availableFilterSensorsMap =
                            new Dictionary<SensorType, CoreNotificationUniSensorTriggerSensorViewModel>( availableFilterSensors.Count );

            // Items whose SensorType is null are left out of the map and can only be selected
            // through the fallback. If two items share a type, the later one wins.
            foreach( CoreNotificationUniSensorTriggerSensorViewModel viewModel in availableFilterSensors)
            {
                if (viewModel == null || viewModel.SensorType == null)
                {
                    continue;
                }
                availableFilterSensorsMap[ viewModel.SensorType.Value ] = viewModel;
            }
            AvailableFilterSensors = new ObservableCollection<CoreNotificationUniSensorTriggerSensorViewModel>( availableFilterSensors );
            //choose sensor to showup as selected
            if( sensorTypeFilter == null )
            {
                SelectedFilterSensor = availableFilterSensors.FirstOrDefault();
            }
            else
            {
                // A filter naming a type that is not in the list falls back to the first item,
                // which is the no-filter entry.
                if( availableFilterSensorsMap.TryGetValue( sensorTypeFilter.Value, out CoreNotificationUniSensorTriggerSensorViewModel sensorViewModel ) && sensorViewModel != null)
                {
                    SelectedFilterSensor = sensorViewModel;
                }
                else
                {
                    SelectedFilterSensor = availableFilterSensors.FirstOrDefault();
                }
            }
            //name filter
            if( string.IsNullOrEmpty( nameFilter ) )
            {
                NameFilter = string.Empty;
                UseNameFilter = false;
            }
            else
            {
                NameFilter = nameFilter;
                UseNameFilter = true;
            }
        }

        //rule for triggering
        public bool IsTriggeringOnlyInsideGeofences
        {
            get => _isTriggeringOnlyInsideGeofences;
            set
            {
                _isTriggeringOnlyInsideGeofences = value;
                RaisePropertyChanged("IsTriggeringOnlyInsideGeofences");
            }
        }

        #region Field Validation
        /// <summary>
        /// The view queries error text here by property name. An empty string means the field is
        /// fine, and any error message is also stored in ValidationText.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "MinDuration" && !ValidateMinDuration())
                {
                    return ValidationText = Resources.Validation_OutOfRangeError;
                }

                if (columnName == "NameFilter" && !ValidateNameFilter())
                {
                    return ValidationText = Resources.Validation_EmptyFieldError;
                }

                return string.Empty;
            }
        }

        public bool Validate()
        {
            return IsValid = ValidateMinDuration() && ValidateNameFilter();
        }

        #region Validators
        private bool ValidateMinDuration()
        {
            // A null duration is invalid, and so is any value outside the bounds.
            return MinDuration != null && MinDuration >= MinEventDurationMin && MinDuration <= MinEventDurationMax;
        }

        private bool ValidateNameFilter()
        {
            if (!UseNameFilter)
            {
                return true;
            }

            return !string.IsNullOrEmpty(NameFilter);
        }

        /// <summary>
        /// Recomputes IsValid without changing any value.
        /// </summary>
        public void Init()
        {
            Validate();
        }
        #endregion Validators
        #endregion Field Validation

        public SensorType? GetSensorTypeFilter()
        {
            return SelectedFilterSensor?.SensorType;
        }

        /// <summary>
        /// Returns null instead of the text while the flag is off, so a name entered with the
        /// filter disabled never reaches the condition.
        /// </summary>
        public string GetNameFilter()
        {
            return UseNameFilter ? NameFilter : null;
        }

        public bool GetActivationFilter()
        {
            return IsTriggeringOnlyInsideGeofences;
        }

        // HELPING METHODS
        private List<CoreNotificationUniSensorTriggerSensorViewModel> _GetAvailableFilterSensors(CoreNotificationUniSensorTriggerSensorViewModel doNotFilterSensorItem)
        {
            // Without a SensorManager instance, no logical sensors are offered.
            SensorInfo[] logicalSensorInfos = SensorManager.Instance?.GetLogicalSensors() ?? new SensorInfo[0];

            List<CoreNotificationUniSensorTriggerSensorViewModel> availableFilterSensors =
                    new List<CoreNotificationUniSensorTriggerSensorViewModel>(logicalSensorInfos.Length);

            //add isPresent
            availableFilterSensors.Add(new CoreNotificationUniSensorTriggerSensorViewModel(SensorManager.Instance?.GetSensorInfo(SensorType.IsPresent)));

            // IsPresent is added above without the support check; this loop never offers TrackId
            // and offers other sensors only when an instance created for their type is a
            // Sensor<bool> or Sensor<double>.
            foreach( SensorInfo logicalSensorInfo in logicalSensorInfos)
            {
                if(logicalSensorInfo == null || logicalSensorInfo.SensorType == SensorType.TrackId)
                {
                    continue;
                }

                Sensor sensorInstance = SensorManager.Instance?.CreateSensor( logicalSensorInfo.SensorType, 0 );
                if( sensorInstance == null )
                {
                    continue;
                }

                bool isSupported = sensorInstance is Sensor<bool>    ||
                                    sensorInstance is Sensor<double>;

                if( isSupported == false )
                {
                    continue;
                }
                //add if supported
                availableFilterSensors.Add( new CoreNotificationUniSensorTriggerSensorViewModel( logicalSensorInfo ) );
            }

            // Null items are dropped and the rest are sorted by Name. The no-filter item is then
            // put in front, outside the sort, so it stays first whatever its name.
            List<CoreNotificationUniSensorTriggerSensorViewModel> sortedAvailableFilterSensors = availableFilterSensors
                                                                        .Where( ( item ) => item != null )
                                                                        .OrderBy(( item ) => item.Name)
                                                                        .ToList();
            List<CoreNotificationUniSensorTriggerSensorViewModel> result = new List<CoreNotificationUniSensorTriggerSensorViewModel>( sortedAvailableFilterSensors.Count + 1 )
            {
                doNotFilterSensorItem
            };
            result.AddRange( sortedAvailableFilterSensors);
            return result;
        }
    }
}
