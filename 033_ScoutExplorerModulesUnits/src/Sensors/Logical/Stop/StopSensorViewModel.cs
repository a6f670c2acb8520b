/*
 * Lets the user pick which discrete sensor of a terminal profile feeds a stop sensor. The
 * constructor lists the profile's discrete sensors behind a blank entry and preselects the one
 * matching the sensor's current value. Setting SelectedSensor writes the choice straight into the
 * StopSensor and sets IsChanged.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.Stop;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Stop
{
	public class StopSensorViewModel : LogicalSensorViewModel
	{
		#region public properties

		public UnitViewModel Unit { get; private set; }

		public TerminalProfileDto TerminalProfile { get; private set; }

		public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

		#endregion

		#region private members

		private readonly SensorViewModel _emptySensor;
		private readonly StopSensor _stopSensor;
		private SensorViewModel _selectedSensor;

		public SensorViewModel SelectedSensor
		{
			get
			{
				return _selectedSensor;
			}
			set
			{
				if (_selectedSensor == value)
				{
					return;
				}

				// Null becomes the blank entry, and picking the blank entry stores null into the
				// sensor instead of a discrete sensor.
				_selectedSensor = value ?? _emptySensor;
				_stopSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Plugins.Core.Sensors.Base.DiscreteSensor : null;
				IsChanged = true;

				RaisePropertyChanged("SelectedSensor");
			}
		}

		#endregion

		#region constructor / methods

		public StopSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, StopSensor stopSensor)
		{
			Unit = unit;
			TerminalProfile = terminalProfile;
			_stopSensor = stopSensor;

			_emptySensor = new SensorViewModel(null, true);
			AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
			AvailableSensors.Insert(0, _emptySensor);
			// If nothing matches, FirstOrDefault returns null, which equals the still-null field,
			// so the setter returns early and SelectedSensor stays null.
			SelectedSensor = stopSensor.DiscreteSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(stopSensor.DiscreteSensor)) : AvailableSensors.FirstOrDefault();
		}

		public void UpdateSensors()
		{
			foreach (var item in AvailableSensors)
			{
				// Re-raises every property of each entry so bindings reread them.
				item.RaiseAllPropertiesChanged();
			}
		}

		#endregion
	}
}
