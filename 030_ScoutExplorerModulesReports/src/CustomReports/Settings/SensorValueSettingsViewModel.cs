/*
 * Lets the user pick a sensor type and sensor number for a sensor-value custom report, backed by a
 * settings DTO. The constructor builds three sensor-type choices sorted by display name and picks
 * the one whose enum name equals the DTO's stored string. GetSettings writes the choice back using
 * the same ToString form, so the two conversions stay symmetric. The indexer limits the sensor
 * number to 0 through 16 and updates IsValid as a side effect. SensorTypeModel is the item type
 * shown in the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Reports.CustomReports.Settings
{
    public class SensorValueSettingsViewModel : CustomReportSettingsViewModelBase
    {
        private readonly SensorValueSettingsDto _settingsDto;
        private string _title;

        /// <summary>
        /// Set once in the constructor, and raises no change notification.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public SensorValueSettingsViewModel(SensorValueSettingsDto settingsDto)
        {
            _settingsDto = settingsDto;
            SensorNumber = _settingsDto.SensorNumber;

            Title = "Что мерять";

            // The OrderBy query is deferred and runs again on each enumeration, but every run
            // yields the same three objects from the one list. The selected item is therefore the
            // same instance as the matching one held in SensorTypeModels.
            var sensorItems = new List<SensorTypeModel>
                {
                    new SensorTypeModel {Name = "Уровень топлива", SensorType = SensorType.Fuel},
                    new SensorTypeModel {Name = "Температура воздуха в кабине", SensorType = SensorType.AirCabTemp},
                    new SensorTypeModel {Name = "Температура хладагента", SensorType = SensorType.EngineCoolantTemperature}
                }.OrderBy(s => s.Name);

            SensorTypeModels = new ObservableCollection<SensorTypeModel>(sensorItems);

            // The stored sensor type is selected; otherwise the first item after sorting is the default choice, which keeps
            // SelectedSensorTypeModel non-null for GetSettings.
            SelectedSensorTypeModel = sensorItems.FirstOrDefault(s => s.SensorType.ToString() == _settingsDto.SensorType)
                                      ?? sensorItems.First();
        }

        /// <summary>
        /// SensorType is stored as the enum's name string, which is the form the constructor
        /// compares against when restoring the selection.
        /// </summary>
        public override ICustomReportSettings GetSettings()
        {
            _settingsDto.SensorType = SelectedSensorTypeModel.SensorType.ToString();
            _settingsDto.SensorNumber = SensorNumber;
            return _settingsDto;
        }

        private int _sensorNumber;

        public int SensorNumber
        {
            get { return _sensorNumber; }
            set
            {
                // An unchanged number raises no notification.
                if (_sensorNumber == value)
                {
                    return;
                }
                _sensorNumber = value;
                RaisePropertyChanged("SensorNumber");
            }
        }

        private ObservableCollection<SensorTypeModel> _sensorTypeModels;

        public ObservableCollection<SensorTypeModel> SensorTypeModels
        {
            get { return _sensorTypeModels; }
            set
            {
                _sensorTypeModels = value;
                RaisePropertyChanged("SensorTypeModels");
            }
        }

        private SensorTypeModel _selectedSensorTypeModel;

        public SensorTypeModel SelectedSensorTypeModel
        {
            get { return _selectedSensorTypeModel; }
            set
            {
                _selectedSensorTypeModel = value;
                RaisePropertyChanged("SelectedSensorTypeModel");
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Only "SensorNumber" is checked, and the accepted range is 0 to 16 inclusive. For
        /// example, 17 gets the too-large message, -1 gets the negative message, and 16 passes.
        /// IsValid is overwritten on every query, including queries for other columns, which set it
        /// to true.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName == "SensorNumber")
                {
                    if (SensorNumber > 16)
                    {
                        result = "Номер датчика не может быть больше 16!";
                    }
                    if (SensorNumber < 0)
                    {
                        result = "Номер датчика не может быть отрицательным!";
                    }
                }

                IsValid = string.IsNullOrEmpty(result);
                return result;
            }
        }
    }

    /// <summary>
    /// An entry in the sensor-type list. Name raises change notification, while SensorType is a
    /// plain property with no notification.
    /// </summary>
    public class SensorTypeModel : ViewModelBase
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        private SensorType _sensorType;

        public SensorType SensorType
        {
            get { return _sensorType; }
            set { _sensorType = value; }
        }
    }
}
