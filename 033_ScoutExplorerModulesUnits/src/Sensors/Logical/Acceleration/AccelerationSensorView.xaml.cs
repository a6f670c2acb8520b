/*
 * Holds both the view and the view model for linking an acceleration logical sensor to one of the
 * terminal profile's digital sensors, or to none. The view model lists a wrapper for each digital
 * sensor after a shared placeholder entry at index 0. It preselects the entry that matches the
 * sensor's current DigitalSensor, and each selection writes through to the AccelerationSensor and
 * marks the model as changed. Each time the view loads, it asks its model to make every listed
 * wrapper re-raise its property notifications.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Acceleration
{using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.Client.Units;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
    /// <summary>
    /// Interaction logic for AccelerationSensorView.xaml
    /// </summary>
    public partial class AccelerationSensorView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]public AccelerationSensorView()
        {
            InitializeComponent();
            // Loaded can fire again when the control re-enters the visual tree, so the refresh
            // repeats each time.
            Loaded += OnLoaded;
        }

        public AccelerationSensorViewModel Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return DataContext as AccelerationSensorViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]set { DataContext = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]private void OnLoaded(object sender, RoutedEventArgs args)
        {
            // Model is null when DataContext is unset or of another type, and in that case nothing
            // is refreshed.
            var model = Model;
            if (model != null)
            {
                model.UpdateSensors();
            }
        }
    }

    public class AccelerationSensorViewModel : LogicalSensorViewModel
    {
        private readonly SensorViewModel _emptySensor;
        private SensorViewModel _selectedSensor;

        [MethodImpl(MethodImplOptions.NoInlining)]public AccelerationSensorViewModel(UnitViewModel unit,
                                                           TerminalProfileDto terminalProfile,
                                                           AccelerationSensor accelerationSensor)
        {
            AccelerationSensor = accelerationSensor;
            Unit = unit;
            TerminalProfile = terminalProfile;
            _emptySensor = new SensorViewModel(null,true);
            DefiningAvailableSensors = new ObservableCollection<SensorViewModel>(
                terminalProfile.SensorsSettings.GetDigitalSensors().Select(s => new SensorViewModel(s, true)));
            DefiningAvailableSensors.Insert(0, _emptySensor);
            // If no entry matches, FirstOrDefault yields null. With the field still null, the
            // early-return check is skipped, so the setter stores the placeholder.
            SelectedSensor = accelerationSensor.DigitalSensor != null
                ? DefiningAvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(accelerationSensor.DigitalSensor))
                : DefiningAvailableSensors.FirstOrDefault();
        }
        public SensorViewModel SelectedSensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Duplicates are detected with HasSameSensor rather than by reference, so choosing
                // a different wrapper for the same sensor is ignored. The null guard lets the
                // first assignment through.
                if (_selectedSensor != null && _selectedSensor.HasSameSensor(value))
                {
                    return;
                }

                _selectedSensor = value ?? _emptySensor;
                // The placeholder maps to null. The explicit cast throws if the chosen wrapper
                // holds a sensor that is not a DigitalSensor.
                AccelerationSensor.DigitalSensor = (DigitalSensor)(_selectedSensor.HasSameSensor(_emptySensor) ? null : _selectedSensor.Sensor);
                RaisePropertyChanged(nameof(SelectedSensor));
                IsChanged = true;
            }
        }

        public AccelerationSensor AccelerationSensor
        { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        public ObservableCollection<SensorViewModel> DefiningAvailableSensors { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        public UnitViewModel Unit
        { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        public TerminalProfileDto TerminalProfile
        { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]public void UpdateSensors()
        {
            foreach (var sensorViewModel in DefiningAvailableSensors)
            {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }
    }
}
