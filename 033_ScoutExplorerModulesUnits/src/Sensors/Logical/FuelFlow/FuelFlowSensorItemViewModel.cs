/*
 * Edits one entry of a fuel flow sensor's settings list, for binding in the sensor editor.
 * IsReturnFlow, ImpulseCountByLiter, IsEnabled and the chosen sensor are written straight into the
 * wrapped FuelFlowSensorItem (Settings), so the item is changed in place, and each such write sets
 * IsChanged. Number only drives the displayed Name. The button visibilities and UseCalibration are
 * kept on the row itself and do not mark it changed. Settings must be assigned before any
 * pass-through property is read or written, because only SelectedSensor checks it for null.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlow;
using System.Collections.ObjectModel;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelFlow
{
    public class FuelFlowSensorItemViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Position of the entry in its list; it is used only to build Name.
        /// </summary>
        int _number;

        FuelFlowSensorItem _settings;

        /// <summary>
        /// Список доступных для выбора датчиков.
        /// </summary>
        ObservableCollection<SensorViewModel> _availableSensors;

        /// <summary>
        /// Выбранный пользователем датчик.
        /// </summary>
        SensorViewModel _selectedSensor;

        /// <summary>
        /// Видимость кнопки "добавить датчик".
        /// </summary>
        bool _addButtonVisible;

        /// <summary>
        /// Видимость кнопки "удалить датчик".
        /// </summary>
        bool _deleteButtonVisible;

        /// <summary>
        /// Видимость кнопки "тарировка".
        /// </summary>
        bool _calibrationButtonVisible;

        bool _useCalibration;

        #endregion

        #region Properties

        public int Number
        {
            get { return this._number; }
            set
            {
                this._number = value;
                this.RaisePropertyChanged("Number");
                // Name is computed from Number and has no setter of its own, so its notification
                // is raised here; without it the bound caption would keep the old number.
                this.RaisePropertyChanged("Name");
            }
        }

        public bool IsReturnFlow
        {
            get { return this.Settings.IsReturnFlow; }
            set
            {
                // There is no equality check, so assigning the same value still raises the event
                // and marks the row changed.
                this.Settings.IsReturnFlow = value;
                RaisePropertyChanged("IsReturnFlow");
                this.IsChanged = true;
            }
        }

        /// <summary>
        /// Количество импульсов на литр.
        /// </summary>
        public double ImpulseCountByLiter
        {
            get { return this.Settings.ImpulseCountByLiter; }
            set
            {
                // The value is stored in the item as is, with no range check; zero or negative
                // values are passed through unchanged.
                this.Settings.ImpulseCountByLiter = value;
                RaisePropertyChanged("ImpulseCountByLiter");
                IsChanged = true;
            }
        }

        public FuelFlowSensorItem Settings
        {
            get { return this._settings; }
            // This setter raises no notification, so swapping the item does not refresh the
            // pass-through properties bound to it.
            set { this._settings = value; }
        }

        public string Name
        {
            // The localized item caption, a space, then the number: Number 3 gives the caption
            // text followed by " 3".
            get { return string.Format("{0} {1}", Scout.Explorer.Modules.Units.Properties.Resources.SensorFuelFlow_ItemName, this.Number); }
        }

        public bool IsEnabled
        {
            get { return this.Settings.IsEnabled; }
            set
            {
                // Returning early keeps a repeated assignment of the same value from marking the
                // row changed.
                if (this.Settings.IsEnabled == value)
                    return;

                this.Settings.IsEnabled = value;
                this.RaisePropertyChanged("IsEnabled");
                this.IsChanged = true;
            }
        }

        /// <summary>
        /// Список доступных для выбора датчиков.
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get { return this._availableSensors; }
            set
            {
                this._availableSensors = value;

                this.RaisePropertyChanged("AvailableSensors");
            }
        }

        /// <summary>
        /// Выбранный пользователем датчик.
        /// </summary>
        public SensorViewModel SelectedSensor
        {
            get { return this._selectedSensor; }
            set
            {
                // This is a reference comparison, so selecting the same view model instance again
                // does nothing.
                if (this._selectedSensor == value)
                    return;

                this._selectedSensor = value;

                // Unlike the other pass-through properties, this one tolerates a missing item and
                // then keeps the selection only in the field; clearing the selection writes a null
                // sensor into the item.
                if (this.Settings != null)
                    this.Settings.Sensor = value != null ? value.Sensor : null;

                this.RaisePropertyChanged("SelectedSensor");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Видимость кнопки "добавить датчик".
        /// </summary>
        public bool AddButtonVisible
        {
            get { return this._addButtonVisible; }
            set
            {
                // The visibility flags are UI state only, so unlike the settings they leave
                // IsChanged untouched.
                this._addButtonVisible = value;

                this.RaisePropertyChanged("AddButtonVisible");
            }
        }

        /// <summary>
        /// Видимость кнопки "удалить датчик".
        /// </summary>
        public bool DeleteButtonVisible
        {
            get { return this._deleteButtonVisible; }
            set
            {
                this._deleteButtonVisible = value;

                this.RaisePropertyChanged("DeleteButtonVisible");
            }
        }

        /// <summary>
        /// Видимость кнопки "тарировка".
        /// </summary>
        public bool CalibrationButtonVisible
        {
            get { return this._calibrationButtonVisible; }
            set
            {
                this._calibrationButtonVisible = value;

                this.RaisePropertyChanged("CalibrationButtonVisible");
            }
        }

        /// <summary>
        /// FuelFlowSensorItem stores no such flag, so it lives on the row; the sensor editor
        /// rebuilds the sensor's items when it changes.
        /// </summary>
        public bool UseCalibration
        {
            get { return this._useCalibration; }
            set
            {
                // This is not written into the item and does not set IsChanged.
                this._useCalibration = value;

                this.RaisePropertyChanged("UseCalibration");
            }
        }

        #endregion
    }
}
