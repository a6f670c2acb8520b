/*
 * Lets the user pick which digital sensor of a terminal profile drives an AccidentsSensor. The
 * constructor builds the choice list from the profile's digital sensors with an empty entry first,
 * then selects the entry matching the sensor's current input. The SelectedSensor setter writes
 * each choice back to the sensor and marks the model changed. The view calls UpdateSensors on
 * load.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Accidents;
using Scout.Plugins.Core.TerminalProfiles;
using DigitalSensor = Scout.Plugins.Core.Sensors.Base.DigitalSensor;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Accidents
{
	public class AccidentsSensorViewModel : LogicalSensorViewModel
	{
		private readonly SensorViewModel _emptySensor;
		private SensorViewModel _selectedSensor;

		public SensorViewModel SelectedSensor
		{
			get { return _selectedSensor; }
			set
			{
				// On the first assignment _selectedSensor is null, so this guard is skipped.
				if (_selectedSensor != null && _selectedSensor.HasSameSensor(value))
					return;

				// A null choice falls back to the empty entry, which clears the sensor's digital
				// input.
				_selectedSensor = value ?? _emptySensor;
				AccidentSensor.DigitalSensor = _selectedSensor.HasSameSensor(_emptySensor) ? null : (DigitalSensor) _selectedSensor.Sensor;
				RaisePropertyChanged("SelectedSensor");
				IsChanged = true;
			}
		}

		public AccidentsSensor AccidentSensor { get; private set; }

		public ObservableCollection<SensorViewModel> DefiningAvailableSensors { get; private set; }

		public UnitViewModel Unit { get; private set; }
		public TerminalProfileDto TerminalProfile { get; private set; }

		public AccidentsSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, AccidentsSensor accidentSensor)
		{
			AccidentSensor = accidentSensor;
			Unit = unit;
			TerminalProfile = terminalProfile;
			_emptySensor = new SensorViewModel(null, true);

			DefiningAvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDigitalSensors()
				.Select(s => new SensorViewModel(s, true)));
			// Index 0 lets FirstOrDefault pick the empty entry when no sensor is assigned.
			DefiningAvailableSensors.Insert(0, _emptySensor);

			SelectedSensor = AccidentSensor.DigitalSensor != null
				? DefiningAvailableSensors.FirstOrDefault(
					item => item != null && item.Sensor != null && item.Sensor.Equals(accidentSensor.DigitalSensor))
				: DefiningAvailableSensors.FirstOrDefault();
		}

		/// <summary>
		/// Raises change notifications for every entry so bindings re-read them.
		/// </summary>
		public void UpdateSensors()
		{
			foreach (var availableSensor in DefiningAvailableSensors)
				availableSensor.RaiseAllPropertiesChanged();
		}
	}
}
