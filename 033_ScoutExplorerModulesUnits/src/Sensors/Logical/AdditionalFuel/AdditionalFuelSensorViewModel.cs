/*
 * Lets the user attach one discrete sensor from a terminal profile to an additional-fuel logical
 * sensor, or clear it. The constructor builds the choice list from the profile's discrete sensors,
 * with a placeholder first. The SelectedSensor setter writes each choice straight into the wrapped
 * sensor and marks the model changed.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.AdditionalFuel;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AdditionalFuel
{
	public class AdditionalFuelSensorViewModel : LogicalSensorViewModel
	{
		private readonly SensorViewModel _emptySensor;
        private SensorViewModel _selectedSensor;

        public UnitViewModel Unit { get; private set; }

        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        protected AdditionalFuelSensor FuelSensor { get; set; }

	    public SensorViewModel SelectedSensor
	    {
            get { return _selectedSensor; }
	        set
	        {
		        if (_selectedSensor == value) return;

		        // A null value falls back to the placeholder, and picking the placeholder stores
		        // null as the discrete sensor.
		        _selectedSensor = value ?? _emptySensor;
		        FuelSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as DiscreteSensor : null;
		        IsChanged = true;
		        RaisePropertyChanged("SelectedSensor");
	        }
	    }

	    public AdditionalFuelSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, AdditionalFuelSensor additionalFuelSensor)
        {
			FuelSensor = additionalFuelSensor;

			//	Пустой датчик, для того чтобы можно было отменить выбор дискретника
			_emptySensor = new SensorViewModel(null, true);

	        Unit = unit;
	        TerminalProfile = terminalProfile;
	       
			AvailableSensors = new ObservableCollection<SensorViewModel>(
				terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));

			// Index 0 makes the placeholder the default when the wrapped sensor has no discrete
			// sensor.
			AvailableSensors.Insert(0, _emptySensor);

            // The backing field starts null, so a null lookup result returns early and leaves the
            // selection empty. Any match goes through the setter, which sets IsChanged during
            // construction.
            SelectedSensor = FuelSensor.DiscreteSensor != null
                                 ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(additionalFuelSensor.DiscreteSensor))
                                 : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (var sensor in AvailableSensors)
            {
                // Re-raises every property on each entry so bindings refresh once the view has
                // loaded.
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}
