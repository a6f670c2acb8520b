/*
 * Display model for one terminal of a gateway, built from a TerminalDto for static fields and a
 * TerminalOnlineDataDto for live ones. Assigning TerminalOnlineData is the only update path: it
 * reads power and speed from the sensor values, works out the online status from the age of the
 * last message, then raises change notifications for the derived properties. Most display
 * properties are computed from those two objects on each read. The view therefore learns of their
 * new values only through Refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.LogicalSensors.Power;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;
using ColorConverter = Scout.Infrastructure.Client.Converters.ColorConverter;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    public class GatewayTerminalViewModel : ViewModelBase
    {
        private TerminalOnlineDataDto _terminalOnlineData;
        private TerminalDto _terminal;
        private string _protocolCode;
        private Color _statusColor;
        private GatewayTerminalOnlineStatus _status;
        private string _ipAddress;
        private PowerState _power;
        private string _powerStateText;
        private string _speed;
        /// <summary>
        /// Rounded numeric speed kept beside the formatted text; null means no speed reading has
        /// arrived yet, which drives IsSpeedValid, IsMoving and SpeedImage.
        /// </summary>
        private double? _speedValue;
        private bool _isOnline;
        private string _statusText;

        /// <summary>
        /// A null terminal is accepted; ProtocolCode then stays null and the Terminal-based getters
        /// fall back to null, -1 or an empty string.
        /// </summary>
        public GatewayTerminalViewModel(TerminalDto terminal)
        {
            Terminal = terminal;
            if (terminal != null) ProtocolCode = DeviceTypeModel.Instance.GetDeviceTypeTitle(terminal.DeviceId.DeviceType);
        }

        public TerminalOnlineDataDto TerminalOnlineData
        {
            get { return _terminalOnlineData; }
            set
            {
                // Stored before anything else because RefreshStatus and the date getters read it
                // back through the property.
                _terminalOnlineData = value;
                if (value != null && value.SensorValues != null)
                {
                    // Power and speed come only from sensors with the Value format and a non-null
                    // value; if a sensor type repeats, the last one in the list wins. A sensor
                    // missing from the new data leaves the earlier Power, Speed and _speedValue in
                    // place.
                    foreach (var s in value.SensorValues)
                    {
                        if (s.SensorType == SensorType.Pwr && s.Format == SensorValueFormat.Value && s.Value != null)
                        {
                            Power = (PowerState) s.Value;
                            // Any state other than Main, including Reserve and BatteryFailure,
                            // gets the secondary-power text.
                            PowerStateText = Power == PowerState.Main ? Properties.Resources.DataGrid_PrimaryPowerText : Properties.Resources.DataGrid_SecondaryPowerText;
                        }

                        if (s.SensorType == SensorType.Speed && s.Format == SensorValueFormat.Value && s.Value != null)
                        {
                            // Rounded to one decimal, e.g. 42.36 becomes 42.4; the text uses
                            // CurrentCulture, so it may read 42,4, while the rounded number itself
                            // feeds the icon and the moving check.
                            var sp = Math.Round((double) s.Value, 1);
                            Speed = sp.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                            _speedValue = sp;
                        }
                    }
                }

                // Status has to be worked out before Refresh so that the StatusSort notification
                // reflects the new status.
                RefreshStatus();
                // The Power, PowerStateText and Speed setters raise nothing, so this call is what
                // makes their bindings update.
                Refresh();
            }
        }

        public DeviceId? DeviceId
        {
            get
            {
                var t = Terminal;
                // Null both without a terminal and when its serial is null.
                return (t == null || t.DeviceId.SerialId == null) ? (DeviceId?) null : (DeviceId?)t.DeviceId;
            }
        }

        private TerminalDto Terminal
        {
            get { return _terminal; }
            set { _terminal = value; }
        }

        public string SerialId
        {
            get
            {
                var t = Terminal;
                return t == null ? null : t.DeviceId.SerialId;
            }
        }

        public int TerminalId
        {
            get
            {
                var t = Terminal;
                // -1 stands for no terminal.
                return t == null ? -1 : t.TerminalId;
            }
        }

        public string UnitName
        {
            get
            {
                var t = Terminal;
                if (t == null) return string.Empty;
                var u = t.Unit;
                // Empty string rather than null when the terminal, unit or name is missing.
                return u == null ? string.Empty : u.Name ?? string.Empty;
            }
        }

        public string ProtocolCode
        {
            get { return _protocolCode; }
            private set { _protocolCode = value; }
        }

        public string FirmwareVersion
        {
            get
            {
                var t = Terminal;
                return t == null ? string.Empty : t.FirmwareVersion;
            }
        }

        public Color StatusColor
        {
            get { return _statusColor; }
            set
            {
                _statusColor = value;
                RaisePropertyChanged("StatusColor");
            }
        }

        public GatewayTerminalOnlineStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged("Status");
            }
        }

        public byte StatusSort
        {
            get
            {
                // Rows without online data get the fixed key 100; otherwise the key is the numeric
                // value of Status.
                return _terminalOnlineData == null ? (byte) 100 : (byte) Status;
            }
        }

        /// <summary>
        /// Classifies by the age of the last message against DateTimeHelper.Now: at most 600 s is
        /// Online, at most 3600 s is Delay, older is Offline, and no message at all is Unknown. For
        /// example, a message 900 s old fails the first test and passes the second, giving Delay.
        /// Only Online sets IsOnline true. It runs only from the TerminalOnlineData setter, so the
        /// status does not age on its own; a row stays Online until new data is assigned.
        /// </summary>
        private void RefreshStatus()
        {
            if (LastMessageTimeDateTime == null)
            {
                IsOnline = false;
                StatusText = Properties.Resources.DataGrid_MessagesAreMissingText;
                StatusColor = Colors.LightGray;
                Status = GatewayTerminalOnlineStatus.Unknown;
                return;
            }

            // A last-message time later than now gives a negative interval, which counts as
            // Online.
            var lastMessageInterval = DateTimeHelper.Now - LastMessageTimeDateTime.Value;

            if (lastMessageInterval <= TimeSpan.FromSeconds(600))
            {
                IsOnline = true;
                StatusText = Properties.Resources.DataGrid_OnlineStatusText;
                StatusColor = ColorConverter.IntToColor(0x50D092FF);
                Status = GatewayTerminalOnlineStatus.Online;
            }

            else if (lastMessageInterval <= TimeSpan.FromSeconds(3600))
            {
                IsOnline = false;
                StatusText = Properties.Resources.DataGrid_DelayStatusText;
                StatusColor = ColorConverter.IntToColor(0xFFFFFF);
                Status = GatewayTerminalOnlineStatus.Delay;
            }
            else
            {
                IsOnline = false;
                StatusText = Properties.Resources.DataGrid_OfflineStatusText;
                StatusColor = ColorConverter.IntToColor(0x00FFFF);
                Status = GatewayTerminalOnlineStatus.Offline;
            }
        }

        public string ConnectionDateTime
        {
            get
            {
                var o = TerminalOnlineData;
                // Dates are formatted with CurrentUICulture, whereas speed uses CurrentCulture.
                return (o == null || o.ConnectionTime == null) ? null : o.ConnectionTime.Value.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
            }
        }

        public DateTime? ConnectionDateTimeDateTime
        {
            get
            {
                var o = TerminalOnlineData;
                return o == null ? (DateTime?) null : o.ConnectionTime;
            }
        }

        public string LastMessageTime
        {
            get
            {
                var o = TerminalOnlineData;
                return (o == null || o.LastMessageTime == null) ? null : o.LastMessageTime.Value.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
            }
        }

        public DateTime? LastMessageTimeDateTime
        {
            get
            {
                var o = TerminalOnlineData;
                return o == null ? (DateTime?) null : o.LastMessageTime;
            }
        }

        public string NavigationTime
        {
            get
            {
                var o = TerminalOnlineData;
                return (o == null || o.NavigationTime == null) ? null : o.NavigationTime.Value.ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
            }
        }

        public DateTime? NavigationTimeDateTime
        {
            get
            {
                var o = TerminalOnlineData;
                return o == null ? (DateTime?) null : o.NavigationTime;
            }
        }

        public int TotalMessages
        {
            get
            {
                var o = TerminalOnlineData;
                // A missing count reads as 0, the same as no data.
                return o == null || o.TotalMessageCount == null ? 0 : o.TotalMessageCount.Value;
            }
        }

        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                RaisePropertyChanged("IpAddress");
            }
        }

        public int Satellite
        {
            get
            {
                var o = TerminalOnlineData;
                if (o == null) return 0;
                var nav = o.LastValidNavigation;
                if (nav == null) return 0;
                // Missing data, navigation or satellite count all read as 0.
                return !nav.Value.SatellitesCount.HasValue ? 0 : (int) nav.Value.SatellitesCount.Value;
            }
        }

        public FrameworkElement SatellitesCountImage
        {
            get
            {
                // Fewer than three satellites, including the 0 default for missing data, shows the
                // no-GPS image. A new Image is built on every read, so each notification hands the
                // view a fresh element.
                if (Satellite < 3)
                    return new Image
                    {
                        Source = new BitmapImage(new Uri("/Scout.Client;component/Assets/Satellites/NoGPS.png", UriKind.Relative))
                    };
                
                return new Image
                {
                    Source = new BitmapImage(new Uri("/Scout.Client;component/Assets/Satellites/GPS.png", UriKind.Relative))
                };
            }
        }

        public PowerState Power
        {
            get { return _power; }
            set { _power = value; }
        }

        public FrameworkElement PowerStateImage
        {
            get
            {
                // Power keeps the enum's default value until a power sensor arrives; any state
                // other than the three listed gets the unknown image.
                switch (Power)
                {
                    case PowerState.Main:
                        return new Image { Source = new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Gateways/Assets/Power/220.png", UriKind.Relative)) };
                    case PowerState.Reserve:
                        return new Image { Source = new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Gateways/Assets/Power/12.png", UriKind.Relative)) };
                    case PowerState.BatteryFailure:
                        return new Image { Source = new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Gateways/Assets/Power/Fail.png", UriKind.Relative)) };
                    default:
                        return new Image { Source = new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Gateways/Assets/Power/Unknown.png", UriKind.Relative)) };
                }
            }
        }

        public string PowerStateText
        {
            get { return _powerStateText; }
            set { _powerStateText = value; }
        }

        public bool IsSpeedValid
        {
            get { return _speedValue != null; }
        }

        public string Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public bool IsMoving
        {
            // Moving means a known speed above 10; exactly 10 counts as stopped.
            get { return _speedValue != null && _speedValue.Value > 10; }
        }

        public FrameworkElement SpeedImage
        {
            get
            {
                // No image until a speed reading exists. Above 70 shows the speedometer, above 10
                // up to 70 the moving car, otherwise the stopped car; e.g. 42.4 gives the car.
                if (_speedValue == null) return null;
                var value = _speedValue.Value;
                return new Image
                {
                    Stretch = Stretch.UniformToFill,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Width = 16,
                    Height = 16,
                    Source = IsMoving ? value > 70 ? new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Gateways/Assets/Speed/Speedometer.png", UriKind.Relative)) : new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Gateways/Assets/Speed/Car.png", UriKind.Relative)) : new BitmapImage(new Uri("/Scout.Plugins.Core.Client;component/Gateways/Assets/Speed/Car-Stopped.png", UriKind.Relative))
                };
            }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                _isOnline = value;
                RaisePropertyChanged("IsOnline");
            }
        }

        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                RaisePropertyChanged("StatusText");
            }
        }

        public string SimNumber
        {
            get
            {
                var t = Terminal;
                return t == null ? string.Empty : t.SimNumber;
            }
        }

        /// <summary>
        /// Announces the computed and silently set properties in one batch. SerialId, UnitName,
        /// FirmwareVersion, SimNumber, TotalMessages, IsMoving, DeviceId and TerminalId are not
        /// raised here, so changes to them are not announced by this call.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged("ConnectionDateTime");
            RaisePropertyChanged("ConnectionDateTimeDateTime");
            RaisePropertyChanged("IpAddress");
            RaisePropertyChanged("LastMessageTime");
            RaisePropertyChanged("LastMessageTimeDateTime");
            RaisePropertyChanged("NavigationTime");
            RaisePropertyChanged("NavigationTimeDateTime");
            RaisePropertyChanged("PowerStateImage");
            RaisePropertyChanged("PowerStateText");
            RaisePropertyChanged("Satellite");
            RaisePropertyChanged("SatellitesCountImage");
            RaisePropertyChanged("Speed");
            RaisePropertyChanged("IsSpeedValid");
            RaisePropertyChanged("SpeedImage");
            RaisePropertyChanged("Status");
            RaisePropertyChanged("StatusColor");
            RaisePropertyChanged("StatusText");
            RaisePropertyChanged("StatusSort");
            RaisePropertyChanged("TerminalOnlineData");
        }
    }
}
