/*
 * Lets the user pick which digital sensor of a terminal profile feeds a fueler ID logical sensor.
 * The view only exposes its DataContext as the view model. When loaded, it asks the model to
 * re-raise property changes on every listed sensor. The view model builds its list from the
 * profile's digital sensors, with one shared empty entry first. Each choice is written straight
 * into the wrapped FuelerIdSensor, and the model is marked changed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelerId
{
    /// <summary>
    /// Interaction logic for FuelerIdSensorView.xaml
    /// </summary>
    public partial class FuelerIdSensorView : UserControl
    {
        public FuelerIdSensorViewModel Model
        {
            get { return DataContext as FuelerIdSensorViewModel; }
            set { DataContext = value; }
        }

        public FuelerIdSensorView()
        {
            InitializeComponent();

            this.Loaded += (sender, args) => Model.UpdateSensors();
        }
    }

    public class FuelerIdSensorViewModel : LogicalSensorViewModel
    {
        #region Properties

        /// <summary>
        /// This single shared entry stands for "no sensor". It wraps null and sits at index 0 of
        /// DefiningAvailableSensors.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private SensorViewModel _selectedSensor;

        public SensorViewModel SelectedSensor { get { return _selectedSensor; }
            set
            {
                // A pick that HasSameSensor matches to the current one is ignored, so reselecting
                // the same sensor does not mark the model changed.
                if (_selectedSensor != null && _selectedSensor.HasSameSensor(value)) return;

                // A null pick falls back to the empty entry, so once set, the field is never null.
                _selectedSensor = value ?? _emptySensor;
                // Picking the empty entry clears the logical sensor's digital sensor. Any other
                // entry is cast to DigitalSensor, which holds for entries built from
                // GetDigitalSensors.
                FuelerIdSensor.DigitalSensor = !_selectedSensor.HasSameSensor(_emptySensor) ? (DigitalSensor)_selectedSensor.Sensor : null;
                RaisePropertyChanged("SelectedSensor");
                IsChanged = true;
            }
        }

        private readonly FuelerIdSensor _fuelerIdSensor;

        public FuelerIdSensor FuelerIdSensor { get { return _fuelerIdSensor; } }

        private readonly System.Collections.ObjectModel.ObservableCollection<SensorViewModel> _definingAvailableSensors;

        public System.Collections.ObjectModel.ObservableCollection<SensorViewModel> DefiningAvailableSensors { get { return _definingAvailableSensors; } }

        private UnitViewModel _unit;

        public UnitViewModel Unit
        {
            get { return _unit; }
            private set { _unit = value; }
        }

        private TerminalProfileDto _terminalProfile;

        public TerminalProfileDto TerminalProfile
        {
            get { return _terminalProfile; }
            private set { _terminalProfile = value; }
        }

        #endregion Properties

        #region C-tors

        public FuelerIdSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, FuelerIdSensor fuelerIdSensor)
        {
            _fuelerIdSensor = fuelerIdSensor;
            Unit = unit;
            TerminalProfile = terminalProfile;

            //устанавливаем здесь, чтобы не создавать экземпляр SensorViewModel для каждого датчика в Sensors на Sensor.Empty
            _emptySensor = new SensorViewModel(null);

            _definingAvailableSensors =
                new System.Collections.ObjectModel.ObservableCollection<SensorViewModel>(
                    terminalProfile.SensorsSettings.GetDigitalSensors().Select(s => new SensorViewModel(s)));

            // The empty entry is put first so that FirstOrDefault below picks it when nothing is
            // assigned.
            DefiningAvailableSensors.Insert(0, _emptySensor);

            // Restores the saved choice by equality with the stored digital sensor. If nothing
            // matches, FirstOrDefault gives null, which the setter turns into the empty entry.
            // Because this goes through the setter while the field is still null, IsChanged is
            // already true when construction ends.
            SelectedSensor = FuelerIdSensor.DigitalSensor != null
                ? DefiningAvailableSensors.FirstOrDefault(item => (item != null) && (item.Sensor != null) && item.Sensor.Equals(FuelerIdSensor.DigitalSensor))
                : DefiningAvailableSensors.FirstOrDefault();
        }

        #endregion C-tors

        #region AbstractPublicMethods

        /// <summary>
        /// The view's Loaded handler calls this. It re-raises change notifications on every listed
        /// sensor so that bindings re-read their current values.
        /// </summary>
        public void UpdateSensors()
        {
            foreach(var sensor in DefiningAvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }

        #endregion AbstractPublicMethods
    }
}
