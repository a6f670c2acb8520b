/*
 * Presents one agricultural logical sensor for editing. The constructor reads the sensor model and
 * the terminal profile, fills the pick lists, and assigns each editable property through its own
 * setter. Every setter keeps the edited value locally and copies it into the wrapped model only
 * when that property's validity check passes; it then marks the view model changed and raises
 * notifications. Numeric inputs are clamped into fixed ranges before they are checked. Selections
 * are checked for presence, and the work type must also be a known value. IsValid and the string
 * indexer report the combined and per-field results to the bound view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.LogicalSensors.Agriculture;
using Scout.Plugins.Core.TerminalProfiles;
using Telerik.Windows.Controls.Input;
namespace Scout.Explorer.Modules.Units.Sensors.Logical.Agriculture
{
    /// <summary>
    /// No copy of the model is kept: _agricultureSensor is the caller's object, edited in place, so
    /// each accepted value reaches it as soon as the setter runs.
    /// </summary>
    public sealed class AgricultureSensorViewModel : LogicalSensorViewModel
    {
        #region Private readonly fields        

        /// <summary>
        /// A single placeholder shared by every instance of this class. It heads both sensor pick
        /// lists and stands for "no sensor selected".
        /// </summary>
        private static readonly SensorViewModel EmptySensor = new SensorViewModel(null, true);

        private readonly AgricultureSensor _agricultureSensor;

        #endregion

        #region Constructors

        public AgricultureSensorViewModel(TerminalProfileDto terminalProfile, AgricultureSensor agricultureSensor)
        {
            // The placeholder is static, so its display name is set again on every construction.
            // This happens before the argument checks, so it runs even when an argument is null.
            EmptySensor.SetDefaultName(Resources.AgricultureSensor_NoActiveWorkSensor);

            if (terminalProfile == null)
            {
                throw new ArgumentNullException("terminalProfile");
            }

            if (agricultureSensor == null)
            {
                throw new ArgumentNullException("agricultureSensor");
            }

            _agricultureSensor = agricultureSensor;

            #region Individual sensor name

            // This goes through the setter. A valid name is written back to the model, and
            // IsChanged becomes true during construction. An invalid name is kept only locally.
            this.IndividualName = agricultureSensor.IndividualName;

            #endregion

            #region Defining sensor extra

            // The defining-sensor choices are the placeholder followed by the profile's non-null
            // discrete sensors, ordered by Number. Each sensor is wrapped in a fresh
            // SensorViewModel.
            var availableDefiningSensors = new List<SensorViewModel> { EmptySensor };
            availableDefiningSensors.AddRange(
                terminalProfile.SensorsSettings.GetDiscreteSensors()
                .Where(sensor => sensor != null)
                .OrderBy(sensor => sensor.Number)
                .Select(s => new SensorViewModel(s, true)));

            this.AvailableDefiningSensors = new ObservableCollection<SensorViewModel>(availableDefiningSensors);
            #endregion

            #region Extrauzaza

            // The hinged-equipment choices are built the same way, but from the profile's digital
            // sensors.
            var availableHingedEquipmentSensors = new List<SensorViewModel> { EmptySensor };
            availableHingedEquipmentSensors.AddRange(
                terminalProfile.SensorsSettings.GetDigitalSensors()
                .Where(sensor => sensor != null)
                .OrderBy(sensor => sensor.Number)
                .Select(s => new SensorViewModel(s, true)));

            this.AvailableHESensors = new ObservableCollection<SensorViewModel>(availableHingedEquipmentSensors);

            // The model's sensor is matched by Equals against the wrapped profile sensors. If no
            // entry matches, the result is null and the next step falls back to the placeholder.
            if (agricultureSensor.HingedEquipmentSensor != null)
            {
                this.SelectedHingedEquipmentSensor = this.AvailableHESensors.FirstOrDefault(
                    item => item != null && item.Sensor != null && item.Sensor.Equals(agricultureSensor.HingedEquipmentSensor));
            }

            // At this point _isManualSetting is still false, because it is set only at the end of
            // the constructor. Assigning the placeholder, whose Sensor is checked for null in the
            // lookup above, therefore fails the validity check and leaves the model's
            // hinged-equipment sensor untouched.
            if (this.SelectedHingedEquipmentSensor == null)
            {
                this.SelectedHingedEquipmentSensor = EmptySensor;
            }

            // Matching works as for the hinged-equipment sensor. Because
            // SelectedDefiningSensorIsValid only tests for null, the placeholder fallback counts
            // as valid and its Sensor is written into the model.
            if (agricultureSensor.DefiningSensor != null)
            {
                this.SelectedDefiningSensor = this.AvailableDefiningSensors.FirstOrDefault(
                    item => item != null && item.Sensor != null && item.Sensor.Equals(agricultureSensor.DefiningSensor));

            }

            if (this.SelectedDefiningSensor == null)
            {
                this.SelectedDefiningSensor = EmptySensor;
            }

            #endregion

            #region Work type sensor extension

            // List order is the display order. Unknown comes first and serves as the fallback
            // below.
            this.AvailableWorkTypes = new ObservableCollection<AgricultureSensorWorkTypeViewModel>
            {
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Unknown, Resources.AgricultureSensorWorkType_Unknown),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Harrowing, Resources.AgricultureSensorWorkType_Harrowing),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.SoilFertilization, Resources.AgricultureSensorWorkType_SoilFertilization),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.SprinklingFertilization, Resources.AgricultureSensorWorkType_SprinklingFertilization),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Tedding, Resources.AgricultureSensorWorkType_Tedding),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Plowing, Resources.AgricultureSensorWorkType_Plowing),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Disking, Resources.AgricultureSensorWorkType_Disking),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Mowing, Resources.AgricultureSensorWorkType_Mowing),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.MowingGrinding, Resources.AgricultureSensorWorkType_MowingGrinding),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Cultivation, Resources.AgricultureSensorWorkType_Cultivation),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.HarvestGrinding, Resources.AgricultureSensorWorkType_HarvestGrinding),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.PotatoPlanting, Resources.AgricultureSensorWorkType_PotatoPlanting),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Pressing, Resources.AgricultureSensorWorkType_Pressing),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Packing, Resources.AgricultureSensorWorkType_Packing),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Planting, Resources.AgricultureSensorWorkType_Planting),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.GrainHarvesting, Resources.AgricultureSensorWorkType_GrainHarvesting),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.CultivatedHarvesting, Resources.AgricultureSensorWorkType_CultivatedHarvesting),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.PickupHarvesting, Resources.AgricultureSensorWorkType_PickupHarvesting),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Chiseling, Resources.AgricultureSensorWorkType_Chiseling),
                new AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType.Other, Resources.AgricultureSensorWorkType_Other)

            };

            // The model's work type is compared to each entry with ==. A null or unlisted value
            // leaves the selection null.
            if (agricultureSensor.WorkType != null)
            {
                this.SelectedWorkType =
                    this.AvailableWorkTypes.FirstOrDefault(
                        item => item != null && item.WorkType == agricultureSensor.WorkType);
            }

            // The fallback selects Unknown, which SelectedWorkTypeIsValid rejects. The model is
            // not written, and IsValid stays false until another work type is chosen.
            if (this.SelectedWorkType == null)
            {
                this.SelectedWorkType =
                    this.AvailableWorkTypes.FirstOrDefault(
                        item => item != null && item.WorkType == AgricultureSensorWorkType.Unknown);
            }

            #endregion

            #region Equipment width sensor extension

            // A stored value passes through the clamping setter. For example, 0.5 becomes 1.0 and
            // 120 becomes 100.0; a missing value uses the default of 1.0.
            this.EquipmentWidth = (agricultureSensor.EquipmentWidth != null) ? (double)agricultureSensor.EquipmentWidth : this.DefaultEquipmentWidthValue;

            #endregion

            #region Fuel consumption sensor extension

            // A missing value becomes 0.0, and stored values are clamped into 0 to 1000 by the
            // setter.
            this.FuelConsumption = (agricultureSensor.FuelConsumptionLiterPerHa != null) ? (double)agricultureSensor.FuelConsumptionLiterPerHa : this.DefaultFuelConsumptionValue;

            #endregion

            #region Working speed sensor extension

            // A missing value becomes 0.0, and stored values are clamped into 0 to 100.
            this.WorkingSpeed = (agricultureSensor.WorkingSpeed != null) ? (double)agricultureSensor.WorkingSpeed : this.DefaultWorkingSpeedValue;

            #endregion

            #region Waiting equipment sensor extension

            // Trace when the model has IsManualSetting true: hinged is set to false while
            // _isManualSetting is still false, so it is ignored. IsManualSetting = true then
            // writes true and sets the flag. When the model value is false: hinged = true writes
            // false to the model, and IsManualSetting = false is accepted because hinged is now
            // true.
            this.IsHingedEquipmentSensor = !agricultureSensor.IsManualSetting;
            this.IsManualSetting = agricultureSensor.IsManualSetting;           

            #endregion
        }

        #endregion

        #region Individual sensor name

        private string _individualName;

        public string IndividualName
        {
            get
            {
                return _individualName;
            }
            set
            {
                _individualName = value;

                // An invalid name stays in the field so the view can show the error, while the
                // model keeps its last accepted name.
                if (this.IndividualNameIsValid)
                {
                    _agricultureSensor.IndividualName = value;
                    this.IsChanged = true;
                }

                this.RaisePropertyChanged("IndividualName");
                this.RaiseIsValidChanged();
            }
        }

        public bool IndividualNameIsValid
        {
            get
            {
                // The name must contain a non-whitespace character and have at most 199
                // characters, since the comparison is strictly less than 200.
                return !string.IsNullOrWhiteSpace(_individualName) && _individualName.Length < 200;
            }
        }

        #endregion 

        #region Defining sensor extension

        public ObservableCollection<SensorViewModel> AvailableDefiningSensors
        {
            get;
            set;
        }
        #endregion

        #region Extrauzaza

        public ObservableCollection<SensorViewModel> AvailableHESensors
        {
            get;
            set;
        }

        private SensorViewModel _selectedHingedEquipmentSensor;

        public SensorViewModel SelectedHingedEquipmentSensor
        {
            get
            {
                return this._selectedHingedEquipmentSensor;
            }
            set
            {
                this._selectedHingedEquipmentSensor = value;

                // The selection reaches the model only while manual setting is on or a real sensor
                // is chosen. Clearing to the placeholder in automatic mode leaves the model's
                // previous sensor in place.
                if (this.SelectedHingedEquipmentSensorIsValid && _selectedHingedEquipmentSensor != null)
                {
                    this._agricultureSensor.HingedEquipmentSensor = _selectedHingedEquipmentSensor.Sensor;
                    this.IsChanged = true;
                }

                this.RaisePropertyChanged("SelectedHingedEquipmentSensor");
                this.RaiseIsValidChanged();
            }
        }

        public bool SelectedHingedEquipmentSensorIsValid
        {
            get
            {
                // && binds tighter than ||, so this reads: manual setting, or (a selection that
                // exists and has a Sensor).
                return this.IsManualSetting || _selectedHingedEquipmentSensor != null && _selectedHingedEquipmentSensor.Sensor != null;
            }
        }

        #endregion

        #region Defining sensor extension

        private SensorViewModel _selectedDefiningSensor;

        public SensorViewModel SelectedDefiningSensor
        {
            get
            {
                return this._selectedDefiningSensor;
            }
            set
            {
                this._selectedDefiningSensor = value;

                // Any non-null entry is accepted, including the placeholder. Setting null leaves
                // the model unchanged.
                if (this.SelectedDefiningSensorIsValid)
                {
                    this._agricultureSensor.DefiningSensor = _selectedDefiningSensor.Sensor;
                    this.IsChanged = true;
                }

                this.RaisePropertyChanged("SelectedDefiningSensor");
                this.RaiseIsValidChanged();
            }
        }

        public bool SelectedDefiningSensorIsValid
        {
            get
            {
                // The only condition is that an entry is selected. The placeholder satisfies it.
                return this._selectedDefiningSensor != null;
            }
        }



        #endregion

        #region Work type sensor extension

        public ObservableCollection<AgricultureSensorWorkTypeViewModel> AvailableWorkTypes
        {
            get;
            set;
        }

        private AgricultureSensorWorkTypeViewModel _selectedWorkType;

        public AgricultureSensorWorkTypeViewModel SelectedWorkType
        {
            get
            {
                return this._selectedWorkType;
            }
            set
            {
                this._selectedWorkType = value;

                // Unknown is never written to the model, so the model keeps its last known work
                // type while Unknown is shown.
                if (this.SelectedWorkTypeIsValid)
                {
                    this._agricultureSensor.WorkType = this._selectedWorkType.WorkType;
                    this.IsChanged = true;
                }

                this.RaisePropertyChanged("SelectedWorkType");
                this.RaiseIsValidChanged();
            }
        }

        public bool SelectedWorkTypeIsValid
        {
            get
            {
                AgricultureSensorWorkTypeViewModel workType = _selectedWorkType;
                // The backing field is read once into a local, so both tests use the same value.
                return (workType != null) && (workType.WorkType != AgricultureSensorWorkType.Unknown);
            }
        }

        #endregion

        #region Equipment width sensor extension

        #region Min-max-default value

        /// <summary>
        /// The width range is 1 to 100, and the default is the minimum.
        /// </summary>
        public double MaxEquipmentWidthValue
        {
            get
            {
                return 100.0;
            }
        }

        public double MinEquipmentWidthValue
        {
            get
            {
                return 1.0;
            }
        }

        public double DefaultEquipmentWidthValue
        {
            get
            {
                return 1.0;
            }
        }

        #endregion

        private double _equipmentWidth;

        public double EquipmentWidth
        {
            get
            {
                return this._equipmentWidth;
            }
            set
            {
                // Out-of-range input is replaced by the nearest bound, not rejected. For example,
                // 250 becomes 100 and -3 becomes 1.
                if (value < this.MinEquipmentWidthValue)
                {
                    this._equipmentWidth = this.MinEquipmentWidthValue;
                }
                else if (value > this.MaxEquipmentWidthValue)
                {
                    this._equipmentWidth = this.MaxEquipmentWidthValue;
                }
                else
                {
                    this._equipmentWidth = value;
                }

                // After clamping, this check always passes, so every assignment writes the model
                // and sets IsChanged.
                if (this.EquipmentWidthIsValid)
                {
                    this._agricultureSensor.EquipmentWidth = this._equipmentWidth;
                    this.IsChanged = true;
                }

                // A notification is raised even when clamping changed the value, so a bound editor
                // redisplays the corrected number.
                this.RaisePropertyChanged("EquipmentWidth");
                this.RaiseIsValidChanged();
            }
        }

        public bool EquipmentWidthIsValid
        {
            get
            {
                // This still rejects values outside the range if the field were set without the
                // setter.
                double value = this._equipmentWidth;
                return value >= this.MinEquipmentWidthValue && value <= this.MaxEquipmentWidthValue;
            }
        }

        #endregion

        #region Fuel consumption sensor extension

        #region Min-max-default value

        public double MaxFuelConsumptionValue
        {
            get
            {
                return 1000.0;
            }
        }

        /// <summary>
        /// The fuel consumption range is 0 to 1000, and its minimum doubles as the default.
        /// </summary>
        public double MinDefaultFuelConsumptionValue
        {
            get
            {
                return 0.0;
            }
        }

        public double DefaultFuelConsumptionValue
        {
            get
            {
                return 0.0;
            }
        }

        #endregion

        private double _fuelConsumption;

        public double FuelConsumption
        {
            get
            {
                return this._fuelConsumption;
            }
            set
            {
                // Clamping works as for equipment width. For example, 1500 becomes 1000 and -1
                // becomes 0.
                if (value < this.MinDefaultFuelConsumptionValue)
                {
                    this._fuelConsumption = this.MinDefaultFuelConsumptionValue;
                }
                else if (value > this.MaxFuelConsumptionValue)
                {
                    this._fuelConsumption = this.MaxFuelConsumptionValue;
                }
                else
                {
                    this._fuelConsumption = value;
                }

                // After clamping, this check always passes, so the value is always copied to the
                // model's liters-per-hectare field.
                if (this.FuelConsumptionIsValid)
                {
                    this._agricultureSensor.FuelConsumptionLiterPerHa = this._fuelConsumption;
                    this.IsChanged = true;
                }

                this.RaisePropertyChanged("FuelConsumption");
                this.RaiseIsValidChanged();
            }
        }

        public bool FuelConsumptionIsValid
        {
            get
            {
                double value = this._fuelConsumption;
                return value >= this.MinDefaultFuelConsumptionValue && value <= this.MaxFuelConsumptionValue;
            }
        }

        #endregion 

        #region Working speed sensor extension

        #region Min-max-default value

        /// <summary>
        /// The working speed range is 0 to 100, with a default of 0.
        /// </summary>
        public double MaxWorkingSpeedValue
        {
            get
            {
                return 100.0;
            }
        }

        public double MinWorkingSpeedValue
        {
            get
            {
                return 0.0;
            }
        }

        public double DefaultWorkingSpeedValue
        {
            get
            {
                return 0.0;
            }
        }

        #endregion


        private double _workingSpeed;

        public double WorkingSpeed
        {
            get
            {
                return this._workingSpeed;
            }
            set
            {
                // Clamping works as for the other numeric fields. For example, 130 becomes 100.
                if (value < this.MinWorkingSpeedValue)
                {
                    this._workingSpeed = this.MinWorkingSpeedValue;
                }
                else if (value > this.MaxWorkingSpeedValue)
                {
                    this._workingSpeed = this.MaxWorkingSpeedValue;
                }
                else
                {
                    this._workingSpeed = value;
                }

                if (this.WorkingSpeedIsValid)
                {
                    this._agricultureSensor.WorkingSpeed = this._workingSpeed;
                    this.IsChanged = true;
                }

                this.RaisePropertyChanged("WorkingSpeed");
                this.RaiseIsValidChanged();
            }
        }

        public bool WorkingSpeedIsValid
        {
            get
            {
                double value = this._workingSpeed;
                return value >= this.MinWorkingSpeedValue && value <= this.MaxWorkingSpeedValue;
            }
        }

        #endregion

        #region Waiting equipment sensor extension        

        /// <summary>
        /// This flag and _isManualSetting form a pair of exclusive options, but they are stored
        /// separately. Only the model's single IsManualSetting flag records the choice.
        /// </summary>
        private bool _isHingedEquipmentSensor;

        public bool IsHingedEquipmentSensor
        {
            get
            {
                return this._isHingedEquipmentSensor;
            }
            set
            {
                // Turning this off is refused while manual setting is also off, so both flags can
                // never become false. The refusal returns without a notification.
                if (!value && !_isManualSetting)
                {
                    return;
                }

                // Turning this on writes automatic mode to the model. Neither setter clears its
                // partner flag; the partner changes only when it is set false itself.
                if (value)
                {
                    _agricultureSensor.IsManualSetting = false;
                }

                // Neither this setter nor its partner calls RaiseIsValidChanged or sets IsChanged,
                // even though SelectedHingedEquipmentSensorIsValid depends on IsManualSetting.
                this._isHingedEquipmentSensor = value;
                this.RaisePropertyChanged("IsHingedEquipmentSensor");
            }
        }

        private bool _isManualSetting;

        public bool IsManualSetting
        {
            get
            {
                return this._isManualSetting;
            }
            set
            {
                // This mirrors the guard above: IsManualSetting cannot be turned off unless the
                // hinged-equipment flag is already on.
                if (!value && !_isHingedEquipmentSensor)
                {
                    return;
                }

                if (value)
                {
                    // Only a true value writes the model. Setting false leaves the model's flag
                    // for IsHingedEquipmentSensor = true to change.
                    _agricultureSensor.IsManualSetting = true;
                }

                this._isManualSetting = value;
                this.RaisePropertyChanged("IsManualSetting");
            }
        }

        #endregion

        /// <summary>
        /// Combines six field checks: name, defining sensor, work type, width, fuel consumption and
        /// working speed. The hinged-equipment selection is not among them.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return this.IndividualNameIsValid && this.SelectedDefiningSensorIsValid && this.SelectedWorkTypeIsValid && this.EquipmentWidthIsValid && this.FuelConsumptionIsValid && this.WorkingSpeedIsValid;
            }
        }

        /// <summary>
        /// Returns null when the named property is valid, or its localized message otherwise. Each
        /// setter's RaiseIsValidChanged lets the view query again.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "IndividualName":
                        return this.IndividualNameIsValid ? null : Resources.AgricultureSensor_IndividualNameInvalid;
                    case "SelectedDefiningSensor":
                        return this.SelectedDefiningSensorIsValid ? null : Resources.AgricultureSensor_SelectedDefiningSensorInvalid;
                    case "SelectedWorkType":
                        return this.SelectedWorkTypeIsValid ? null : Resources.AgricultureSensor_SelectedWorkTypeInvalid;
                    case "EquipmentWidth":
                        return this.EquipmentWidthIsValid ? null : Resources.AgricultureSensor_EquipmentWidthInvalid;
                    case "FuelConsumption":
                        return this.FuelConsumptionIsValid ? null : Resources.AgricultureSensor_FuelConsumptionInvalid;
                    // A null column name asks about the object as a whole and answers from
                    // IsValid.
                    case null:
                        return this.IsValid ? null : Resources.AgricultureSensor_NotValid;
                }
                // Any other name returns null, for example "WorkingSpeed" or
                // "SelectedHingedEquipmentSensor", so those fields never show a message here.
                return null;
            }
        }
    }
}
