/*
 * Wraps one Sensor for editing in a bound view. The number, name and enabled setters write through
 * to the sensor, raise PropertyChanged and set IsChanged only when the value differs. A null
 * sensor is tolerated: getters fall back to 0, enabled and a default name, and setters do nothing.
 * Default names come from the sensor type's SensorInfo when one was found, and otherwise from a
 * settable fallback text.
 */
using Scout.Plugins.Core.Sensors.Base;
using System.Windows.Media;
using Scout.Plugins.Core.Sensors;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Sensors
{
    public class SensorViewModel : ViewModelBase
    {
        public Sensor Sensor { get; private set; }
        public SensorType SensorType { get { return Sensor.SensorType; } }
        public ushort Number
        {
            get { var sensor = Sensor; return sensor == null ? (ushort)0 : sensor.Number; }
            // The equality check keeps a write of the same value from raising PropertyChanged or
            // marking the model changed.
            set { var sensor = Sensor; if (sensor == null) { return; } if (sensor.Number == value) { return; } sensor.Number = value; RaisePropertyChanged("Number"); IsChanged = true; }
        }

        public string Name
        {
            get
            { 
                var name = EditName;
                // Display form of EditName: a disabled sensor gets the not-active resource text
                // appended in parentheses.
                return IsEnabled ? name : name + " (" + Scout.Plugins.Core.Client.Properties.Resources.Sensors_NotActiveText + ")"; 
            }
        }
        public string EditName
        {
            get 
            { 
                var sensor = Sensor;
                if (sensor == null) { return GetDefaultName(); }
                // A null or empty stored name shows the default name, so the view never gets a
                // blank name.
                return string.IsNullOrEmpty(sensor.Name) ? GetDefaultName() : sensor.Name; 
            }
            // Name is raised as well because it is built from EditName.
            set { var sensor = Sensor; if (sensor == null) { return; } if (sensor.Name == value) { return; } sensor.Name = value; RaisePropertyChanged("EditName"); RaisePropertyChanged("Name"); IsChanged = true; }
        }

        private string _defaultName;

        private readonly SensorInfo _sensorInfo;
        private string GetDefaultName()
        {
            var sensorInfo = _sensorInfo;
            // With a SensorInfo the default name depends on Number; _defaultName is used only when
            // no SensorInfo was obtained.
            if (sensorInfo != null) { return sensorInfo.GetDefaultName(Number); }
            return _defaultName;
        }
        /// <summary>
        /// Raises no notification, so call RaiseAllPropertiesChanged afterwards to refresh bound
        /// names.
        /// </summary>
        public void SetDefaultName(string defaultName)
        {
            _defaultName = defaultName;
        }

        public bool IsEnabled
        { 
            get { var sensor = Sensor; return sensor == null ? true : sensor.IsEnabled; }
            set { var sensor = Sensor; if (sensor == null) { return; } if (sensor.IsEnabled == value) { return; } sensor.IsEnabled = value; RaisePropertyChanged("IsEnabled"); RaisePropertyChanged("FontColor"); IsChanged = true; }
        }
        public SolidColorBrush FontColor
        { 
            get 
            {
                var brush = new SolidColorBrush(Colors.Black);
                return brush;
            }
        }

        public void RaiseAllPropertiesChanged()
        {
            base.RaiseAllPropertiesChanged();
        }

        public SensorViewModel(Sensor sensor, bool canEdit = true, bool isFormattable = false)
        {
            Sensor = sensor;
            CanEdit = canEdit;
            // SensorInfo is resolved once, from the sensor type, at construction.
            _sensorInfo = sensor == null ? null : SensorManager.Instance.GetSensorInfo(sensor.SensorType);
            _defaultName = Plugins.Core.Client.Properties.Resources.Sensors_NotDefinedText;
        }

        public bool CanEdit { get; private set; }

        public bool HasSameSensor(SensorViewModel other)
        {
            if (other == null) { return false; }
            // Sameness means equal number and type, not the same reference or name. Two null
            // sensors count as the same, one null and one set do not, and a null other is never
            // the same.
            if (other.Sensor == null) { return Sensor == null; }
            if (Sensor == null) { return other.Sensor == null; }
            return other.Sensor.Number == Sensor.Number && other.Sensor.SensorType == Sensor.SensorType;
        }
    }
}
