/*
 * Lets a user choose which analog sensor from a terminal profile feeds a main power logical
 * sensor, writing each choice straight into the wrapped MainPowerSensor model. The constructor
 * builds the choice list from the profile's analog sensors, puts a placeholder entry first to
 * stand for no sensor, and then selects the entry that matches the model's current sensor.
 */
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.MainPower;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.MainPower
{
	public class MainPowerSensorViewModel : LogicalSensorViewModel
	{
		private UnitViewModel _unit;
		private TerminalProfileDto _terminalProfile;

		private readonly SensorViewModel _emptySensor;
		private readonly MainPowerSensor _mainPowerSensor;


		public UnitViewModel Unit
		{
			get { return _unit; }
			private set { _unit = value; }
		}

		public TerminalProfileDto TerminalProfile
		{
			get { return _terminalProfile; }
			private set { _terminalProfile = value; }
		}

		public System.Collections.ObjectModel.ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

		private SensorViewModel _selectedSensor;
		public SensorViewModel SelectedSensor
		{
			get { return _selectedSensor; }
			set
			{
				if (_selectedSensor == value) return;
				// A null value is replaced by the placeholder, so clearing the selection behaves
				// like choosing the no-sensor entry.
				_selectedSensor = value ?? _emptySensor;
				// Choosing the placeholder clears the model's sensor; any other entry is cast with
				// as, so a sensor that is not an AnalogSensor also yields null.
				_mainPowerSensor.AnalogSensor = (_selectedSensor != _emptySensor) ? _selectedSensor.Sensor as AnalogSensor : null;
				IsChanged = true;
				RaisePropertyChanged(() => SelectedSensor);
			}
		}

		public MainPowerSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, MainPowerSensor mainPowerSensor)
		{
			this.Unit = unit;
			this.TerminalProfile = terminalProfile;
			_mainPowerSensor = mainPowerSensor;
			_emptySensor = new SensorViewModel(null, true);

			AvailableSensors = new System.Collections.ObjectModel.ObservableCollection<SensorViewModel>(
				terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
			// Index 0 matters: when the model has no analog sensor, the constructor falls back to
			// FirstOrDefault, which then returns this placeholder.
			AvailableSensors.Insert(0, _emptySensor);

			// The match uses Equals against the model's sensor, skipping the placeholder because
			// its Sensor is null.
			SelectedSensor = (_mainPowerSensor.AnalogSensor != null)
				? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_mainPowerSensor.AnalogSensor))
				: AvailableSensors.FirstOrDefault();
		}

		/// <summary>
		/// Re-raises change notifications on every entry so that bound views re-read their current
		/// values.
		/// </summary>
		public void UpdateSensors()
		{
			foreach (var sensor in AvailableSensors)
				sensor.RaiseAllPropertiesChanged();
		}
	}
}
