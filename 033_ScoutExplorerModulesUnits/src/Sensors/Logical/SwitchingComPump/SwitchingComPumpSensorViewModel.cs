/*
 * Lets the user pick which discrete sensor of a terminal profile drives a SwitchingComPumpSensor.
 * The constructor wraps each discrete sensor from the profile's sensor settings in a
 * SensorViewModel, puts a blank entry first, and preselects the entry equal to the sensor's
 * current discrete sensor, or the blank one when that is null. Setting SelectedSensor writes the
 * choice into the sensor object at once and sets IsChanged.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.SwitchingComPump;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SwitchingComPump
{
	public class SwitchingComPumpSensorViewModel : LogicalSensorViewModel
	{
		#region public properties

		public UnitViewModel Unit { get; private set; }

		public TerminalProfileDto TerminalProfile { get; private set; }

		public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

		#endregion

		#region private members

		/// <summary>
		/// Placeholder with no sensor, kept at index 0 of AvailableSensors.
		/// </summary>
		private readonly SensorViewModel _emptySensor;
		private readonly Plugins.Core.Sensors.LogicalSensors.SwitchingComPump.SwitchingComPumpSensor _switchingComPumpSensor;
		private SensorViewModel _selectedSensor;

		public SensorViewModel SelectedSensor
		{
			get
			{
				return _selectedSensor;
			}
			set
			{
				// Reselecting the same entry changes nothing and leaves IsChanged alone.
				if (_selectedSensor == value)
				{
					return;
				}

				_selectedSensor = value ?? _emptySensor;
				// The as-cast leaves null if the chosen entry's sensor is not a DiscreteSensor.
				_switchingComPumpSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Plugins.Core.Sensors.Base.DiscreteSensor : null;
				IsChanged = true;

				RaisePropertyChanged("SelectedSensor");
			}
		}

		#endregion

		#region constructor / methods

		public SwitchingComPumpSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, Plugins.Core.Sensors.LogicalSensors.SwitchingComPump.SwitchingComPumpSensor switchingComPumpSensor)
		{
			Unit = unit;
			TerminalProfile = terminalProfile;
			_switchingComPumpSensor = switchingComPumpSensor;

			_emptySensor = new SensorViewModel(null, true);
			AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
			AvailableSensors.Insert(0, _emptySensor);
			// With no matching entry the lookup gives null, the setter sees no change and returns,
			// so SelectedSensor stays null.
			SelectedSensor = switchingComPumpSensor.DiscreteSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(switchingComPumpSensor.DiscreteSensor)) : AvailableSensors.FirstOrDefault();
		}

		public void UpdateSensors()
		{
			foreach (var item in AvailableSensors)
			{
				item.RaiseAllPropertiesChanged();
			}
		}

		#endregion
	}
}
