using System;
using System.Windows.Media;
using Scout.Plugins.Core.Client.OnlineData;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.Power;

namespace Scout.Explorer.Modules.OnlineData
{
    /// <summary>
    /// A unit row of the online-data grid: the unit with the last online data the grid shows for
    /// it (status, power, satellites, driver, sensor cells). The view model fills it on each
    /// update; Refresh redraws the row.
    /// </summary>
    public class OnlineDataUnitViewModel : UnitViewModel
    {
        private SensorOnlineData[] _sensorValues;
        private string _statusText;
        private Color _statusColor;
        private OnlineStatus _status;
        private string _powerStateText;
        private bool _isOnline;
        private PowerState _power;
        private int _satellite;
        private UnitOnlineData _unitOnlineData;
        private OnlineDataDriverViewModel _driverObject;
        private string _hingedEquipment;
        private bool _isHighlightEnabled;
        private double _highlightOpacityLevel;

        /// <summary>
        /// A row for the unit of a loaded group; the unit and its icon set are shared with it.
        /// </summary>
        public OnlineDataUnitViewModel(UnitViewModel unit)
            : base(unit.Unit, unit.UnitIconSet)
        {
        }

        public SensorOnlineData[] SensorValues
        {
            get => _sensorValues;
            set
            {
                _sensorValues = value;
                RaisePropertyChanged(nameof(SensorValues));
            }
        }

        public string StatusText
        {
            get => _statusText;
            set
            {
                _statusText = value;
                RaisePropertyChanged(nameof(StatusText));
            }
        }

        public Color StatusColor
        {
            get => _statusColor;
            set
            {
                _statusColor = value;
                RaisePropertyChanged(nameof(StatusColor));
            }
        }

        public OnlineStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged(nameof(Status));
            }
        }

        public string PowerStateText
        {
            get => _powerStateText;
            set
            {
                _powerStateText = value;
                RaisePropertyChanged(nameof(PowerStateText));
            }
        }

        public bool IsOnline
        {
            get => _isOnline;
            set
            {
                _isOnline = value;
                RaisePropertyChanged(nameof(IsOnline));
            }
        }

        /// <summary>
        /// The power source the power sensor last reported (the unit's own Power is its text).
        /// </summary>
        public new PowerState Power
        {
            get => _power;
            set
            {
                _power = value;
                RaisePropertyChanged(nameof(Power));
            }
        }

        public int Satellite
        {
            get => _satellite;
            set
            {
                _satellite = value;
                RaisePropertyChanged(nameof(Satellite));
            }
        }

        public UnitOnlineData UnitOnlineData
        {
            get => _unitOnlineData;
            set
            {
                _unitOnlineData = value;
                RaisePropertyChanged(nameof(UnitOnlineData));
                RaisePropertyChanged(nameof(LastMessageTime));
            }
        }

        /// <summary>
        /// Time of the last message of the last online data; null until data has come.
        /// </summary>
        public DateTime? LastMessageTime => _unitOnlineData?.LastMessageTime;

        public OnlineDataDriverViewModel DriverObject
        {
            get => _driverObject;
            set
            {
                _driverObject = value;
                RaisePropertyChanged(nameof(DriverObject));
            }
        }

        public string HingedEquipment
        {
            get => _hingedEquipment;
            set
            {
                _hingedEquipment = value;
                RaisePropertyChanged(nameof(HingedEquipment));
            }
        }

        public bool IsHighlightEnabled
        {
            get => _isHighlightEnabled;
            set
            {
                _isHighlightEnabled = value;
                RaisePropertyChanged(nameof(IsHighlightEnabled));
            }
        }

        public double HighlightOpacityLevel
        {
            get => _highlightOpacityLevel;
            set
            {
                _highlightOpacityLevel = value;
                RaisePropertyChanged(nameof(HighlightOpacityLevel));
            }
        }

        /// <summary>
        /// Tells the grid that every property may have changed (an empty name means all), so the
        /// row's cells are read again.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(string.Empty);
        }
    }
}
