/*
 * Code-behind and view model for choosing which analog sensor from a terminal profile feeds a
 * BadRoadSensor. The view model lists the profile's analog sensors under a placeholder entry,
 * preselects the sensor already stored, and writes each new choice straight back to the
 * BadRoadSensor while flagging itself as changed.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Scout.Plugins.Core.Client.Sensors;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.BadRoad;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BadRoad
{
    /// <summary>
    /// Interaction logic for BadRoadSensorView.xaml
    /// </summary>
    public partial class BadRoadSensorView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BadRoadSensorView()
        {
            InitializeComponent();
        }

        public BadRoadSensorViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as BadRoadSensorViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }
    }

    public class BadRoadSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Placeholder at index 0 of AvailableSensors; choosing it clears the BadRoadSensor's
        /// analog sensor instead of assigning one.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private readonly BadRoadSensor _badRoadSensor;

        private SensorViewModel _selectedSensor;

        public UnitViewModel Unit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public TerminalProfileDto TerminalProfile { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public SensorViewModel SelectedSensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_selectedSensor == value)
                {
                    return;
                }
                // A null selection falls back to the placeholder, so once this line has run the
                // field is not null.
                _selectedSensor = value ?? _emptySensor;
                // Writes through at once: the placeholder maps to null, and any other entry's
                // sensor is cast to AnalogSensor.
                _badRoadSensor.AnalogSensor = _selectedSensor != _emptySensor
                    ? _selectedSensor.Sensor as AnalogSensor
                    : null;
                IsChanged = true;
                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BadRoadSensorViewModel(UnitViewModel unit,
            TerminalProfileDto terminalProfile,
            BadRoadSensor badRoadSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            // Must be set before SelectedSensor is assigned below, because the setter writes to
            // this sensor.
            _badRoadSensor = badRoadSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // Picks the entry whose sensor Equals the stored one, or the placeholder when none is
            // stored, and this also sets IsChanged. A stored sensor that matches no entry gives
            // null, which equals the still-null field, so the setter returns early and nothing is
            // selected.
            SelectedSensor = _badRoadSensor.AnalogSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_badRoadSensor.AnalogSensor)) : AvailableSensors.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSensors()
        {
            // Raises change notifications for every property of each entry so bindings re-read
            // them.
            foreach (var sensorViewModel in AvailableSensors) {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }
    }
}
