namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    using System;
    using System.Threading;
    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Billings;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Core.Terminals;
    using Scout.Plugins.Core.OnlineData;
    using Scout.Plugins.Core.Units;
    using Scout.Plugins.Core.Client.DateHelpers;
    using Scout.Plugins.Core.Client.Devices;

    /// <summary>
    /// Модель представления устройств
    /// </summary>
    public class ScopeTerminalViewModel : ViewModelBase
    {
        /// <summary>
        /// Время ожидания, если за этот период времени не пришел ни одна команда, изменить состояние устройства на Delay
        /// </summary>
        public static readonly TimeSpan DelayTime = TimeSpan.FromSeconds(600);

        /// <summary>
        /// Время ожидания, если за этот период времени не пришел ни одна команда, изменить состояние устройства на Offline
        /// </summary>
        public static readonly TimeSpan OfflineTime = TimeSpan.FromSeconds(3600);

        /// <summary>
        /// Transport unit
        /// </summary>
        private readonly UnitViewModel unit;

        /// <summary>
        /// Terminal
        /// </summary>
        private TerminalDto terminal;

        /// <summary>
        /// Company name
        /// </summary>
        private string assignedCompanyName;

        /// <summary>
        /// Spam days count
        /// </summary>
        private int? spamDaysCount;

        /// <summary>
        /// Max number of messages per a day 
        /// </summary>
        private long? maxMessagesPerDay;

        /// <summary>
        /// Max messages per a day 
        /// </summary>
        private string maxMessagesDay;

        /// <summary>
        /// License info
        /// </summary>
        private string licenseInfo;

        /// <summary>
        /// License info types
        /// </summary>
        private LicenseInfoType[] licenseInfoTypes;

        /// <summary>
        /// Configuration access profile
        /// </summary>
        private TerminalConfigAccessViewModel configAccessProfile;

        /// <summary>
        /// Terminal online data
        /// </summary>
        private TerminalOnlineDataDto terminalOnlineData;

        /// <summary>
        /// Online status
        /// </summary>
        private OnlineStatusViewModel terminalStatus;

        /// <summary>
        /// Флаг - выбран ли данный элемент в коллекции
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Assigned Scopes
        /// </summary>
        private int[] assignedScopes;

        #region Constructors...

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeTerminalViewModel"/> class.
        /// </summary>
        /// <param name="unit">Transport unit</param>
        public ScopeTerminalViewModel(UnitViewModel unit)
        {
            this.unit = unit;
            // A null unit is allowed. It leaves the terminal null and makes every unit property
            // below return null.
            this.terminal = unit?.Terminal;

            // The access profile is created only when a terminal exists, so ConfigAccessProfile
            // stays null and its text stays empty otherwise.
            if (this.terminal != null)
                this.ConfigAccessProfile = new TerminalConfigAccessViewModel(this.terminal.ConfiguratorAccessType);

            // This runs before any online data is set, so LastMessageTime is null and the first
            // status carries no Online, Delay or Offline value.
            this.UpdateStatus();
        }

        #endregion

        #region Public properties...

        /// <summary>
        /// Terminal
        /// </summary>
        public TerminalDto Terminal
        {
            get { return this.terminal; }
            set
            {
                // Only "Terminal" is raised here; HasTerminal, SerialId, firmware and the other
                // properties computed from Terminal are not notified when it is replaced.
                this.terminal = value;
                this.RaisePropertyChanged("Terminal");
            }
        }

        /// <summary>
        /// Has terminal
        /// </summary>
        public bool HasTerminal
        {
            get { return this.Terminal != null; }
        }

        /// <summary>
        /// Enable log
        /// </summary>
        public string EnableLogText
        {
            get
            {
                if (this.Terminal == null)
                    return null;

                return !this.Terminal.EnableLog
                    ? Resources.ScopeTerminalsView_LogDisabled
                    : Resources.ScopeTerminalsView_LogEnabled;
            }
        }

        /// <summary>
        /// Device revision
        /// </summary>
        public string DeviceRevision
        {
            get { return this.Terminal == null ? null : this.Terminal.DeviceRevision; }
        }

        /// <summary>
        /// Protocol type
        /// </summary>
        public string ProtocolType
        {
            get { return this.Terminal == null ? null : DeviceTypeModel.Instance.GetDeviceTypeTitle(this.Terminal.DeviceId.DeviceType); }
        }

        /// <summary>
        /// Firmware version
        /// </summary>
        public string FirmwareVersion
        {
            get { return this.Terminal == null ? null : this.Terminal.FirmwareVersion; }
        }

        /// <summary>
        /// Firmaware auto update
        /// </summary>
        public string AutoUpdateFirmware
        {
            get
            {
                // A missing terminal shows the same "off" text as a terminal with auto update
                // turned off.
                if (this.Terminal == null)
                    return Resources.ScopesModule_AutoUpdateFirmwareOff;
                else if (!this.Terminal.EnableAutoUpdateFirmware)
                    return Resources.ScopesModule_AutoUpdateFirmwareOff;
                else
                    return Resources.ScopesModule_AutoUpdateFirmwareOn;
            }
        }

        /// <summary>
        /// Serial ID of terminal
        /// </summary>
        public string TerminalSerialId
        {
            get { return this.Terminal == null ? null : this.Terminal.DeviceId.SerialId; }
        }

        /// <summary>
        /// Terminal ID
        /// </summary>
        public int TerminalId
        {
            // -1 means that no terminal is present.
            get { return this.Terminal == null ? -1 : this.Terminal.TerminalId; }
        }

        /// <summary>
        /// Phone number of terminal
        /// </summary>
        public string SimNumber
        {
            get { return this.Terminal == null ? null : this.Terminal.SimNumber; }
        }

        /// <summary>
        /// Assigned company name
        /// </summary>
        public string AssignedCompanyName
        {
            // Null is shown as an empty string, so bindings never receive null.
            get { return this.assignedCompanyName ?? string.Empty; }
            set
            {
                this.assignedCompanyName = value;
                this.RaisePropertyChanged("AssignedCompanyName");
            }
        }

        /// <summary>
        /// Spam days count
        /// </summary>
        public int? SpamDaysCount
        {
            get { return this.spamDaysCount; }
            set
            {
                this.spamDaysCount = value;
                this.RaisePropertyChanged("SpamDaysCount");
            }
        }

        /// <summary>
        /// Maximum messages per day
        /// </summary>
        public long? MaxMessagesPerDay
        {
            get { return this.maxMessagesPerDay; }
            set
            {
                this.maxMessagesPerDay = value;
                this.RaisePropertyChanged("MaxMessagesPerDay");
            }
        }

        /// <summary>
        /// Max messages per day
        /// </summary>
        public string MaxMessagesDay
        {
            get { return this.maxMessagesDay; }
            set
            {
                this.maxMessagesDay = value;
                this.RaisePropertyChanged("MaxMessagesDay");
            }
        }

        /// <summary>
        /// License info
        /// </summary>
        public string LicenseInfo
        {
            // Null is shown as an empty string, so bindings never receive null.
            get { return this.licenseInfo ?? string.Empty; }
            set
            {
                this.licenseInfo = value;
                this.RaisePropertyChanged("LicenseInfo");
            }
        }

        /// <summary>
        /// License info types
        /// </summary>
        public LicenseInfoType[] LicenseInfoTypes
        {
            get { return this.licenseInfoTypes; }
            // No change notification is raised, so bindings do not see a new array.
            set
            {
                this.licenseInfoTypes = value;
            }
        }

        /// <summary>
        /// Configuration access profile
        /// </summary>
        public TerminalConfigAccessViewModel ConfigAccessProfile
        {
            get { return this.configAccessProfile; }
            set
            {
                this.configAccessProfile = value;
                // Setting the profile also writes its access type back into the TerminalDto, so a
                // change in the UI alters the DTO that is shared with the unit.
                if (this.Terminal != null && value != null)
                    this.Terminal.ConfiguratorAccessType = value.ConfigAccessType;

                this.RaisePropertyChanged("ConfigAccessProfile");
                // ConfigAccessProfileText is computed from the profile, so it is raised together
                // with it.
                this.RaisePropertyChanged("ConfigAccessProfileText");
            }
        }

        /// <summary>
        /// Configuration access profile
        /// </summary>
        public string ConfigAccessProfileText
        {
            get
            {
                return this.ConfigAccessProfile == null
                  ? string.Empty
                  : this.ConfigAccessProfile.Title;
            }
        }

        /// <summary>
        /// Transport unit
        /// </summary>
        public UnitDto Unit
        {
            get { return this.unit == null ? null : this.unit.Unit; }
        }

        /// <summary>
        /// Unit name
        /// </summary>
        public string UnitName
        {
            get { return this.Unit == null ? null : this.Unit.Name; }
        }

        /// <summary>
        /// Unit state number
        /// </summary>
        public string StateNumber
        {
            get { return this.Unit == null ? null : this.Unit.StateNumber; }
        }

        /// <summary>
        /// Unit garage number
        /// </summary>
        public string GarageNumber
        {
            get { return this.Unit == null ? null : this.Unit.GarageNumber; }
        }

        /// <summary>
        /// Transport unit model
        /// </summary>
        public string Model
        {
            get { return this.Unit == null ? null : this.Unit.Model; }
        }

        /// <summary>
        /// Transport unit description
        /// </summary>
        public string Description
        {
            get { return this.Unit == null ? null : this.Unit.Description; }
        }

        /// <summary>
        /// Transport unit brand
        /// </summary>
        public string Brand
        {
            get { return this.Unit == null ? null : this.Unit.Brand; }
        }

        /// <summary>
        /// Transport unit VIN number
        /// </summary>
        public string VinNumber
        {
            get { return this.Unit == null ? null : this.Unit.VinNumber; }
        }

        /// <summary>
        /// Unit registration
        /// </summary>
        public string Registration
        {
            get { return this.Unit == null ? null : this.Unit.Registration; }
        }

        /// <summary>
        /// Year of production
        /// </summary>
        public string Year
        {
            get { return this.Unit == null ? null : this.Unit.Year; }
        }

        /// <summary>
        /// Transport unit color
        /// </summary>
        public string Color
        {
            get { return this.Unit == null ? null : this.Unit.Color; }
        }

        /// <summary>
        /// Unit type name
        /// </summary>
        public string UnitTypeName
        {
            get { return this.Unit == null || this.Unit.UnitType == null ? null : this.Unit.UnitType.Name; }
        }

        /// <summary>
        /// Transport unit owner
        /// </summary>
        public string Owner
        {
            get { return this.Unit == null ? null : this.Unit.Owner; }
        }

        /// <summary>
        /// Terminal online data
        /// </summary>
        public TerminalOnlineDataDto TerminalOnlineData
        {
            get { return this.terminalOnlineData; }
            set
            {
                this.terminalOnlineData = value;
                this.RaisePropertyChanged("TerminalOnlineData");
                // Every property computed from TerminalOnlineData is raised here; a new property
                // of that kind must be added to this list, or its binding will not refresh.
                this.RaisePropertyChanged("ConnectionDateTime");
                this.RaisePropertyChanged("ConnectionDateTimeText");
                this.RaisePropertyChanged("LastMessageTime");
                this.RaisePropertyChanged("LastMessageTimeText");
                this.RaisePropertyChanged("NavigationTime");
                this.RaisePropertyChanged("NavigationTimeText");
                // The status depends on LastMessageTime, so it is recomputed whenever the online
                // data is replaced, including when it is set to null.
                this.UpdateStatus();
            }
        }

        /// <summary>
        /// Connection time
        /// </summary>
        public DateTime? ConnectionDateTime
        {
            get { return this.TerminalOnlineData == null ? null : this.TerminalOnlineData.ConnectionTime; }
        }

        /// <summary>
        /// Terminal connection time
        /// </summary>
        public string ConnectionDateTimeText
        {
            get { return this.TerminalOnlineData == null ? null : (this.TerminalOnlineData.ConnectionTime == null ? null : this.TerminalOnlineData.ConnectionTime.Value.ToString(Thread.CurrentThread.CurrentUICulture)); }
        }

        /// <summary>
        /// Terminal last message time
        /// </summary>
        public string LastMessageTimeText
        {
            get { return this.TerminalOnlineData == null ? null : (this.TerminalOnlineData.LastMessageTime == null ? null : this.TerminalOnlineData.LastMessageTime.Value.ToString(Thread.CurrentThread.CurrentUICulture)); }
        }

        /// <summary>
        /// Время последнего сообщения терминала
        /// </summary>
        public DateTime? LastMessageTime
        {
            get { return this.TerminalOnlineData == null || this.TerminalOnlineData.LastMessageTime == null ? (DateTime?)null : this.TerminalOnlineData.LastMessageTime.Value; }
        }

        /// <summary>
        /// Terminal navigation time
        /// </summary>
        public string NavigationTimeText
        {
            get { return this.TerminalOnlineData == null ? null : (this.TerminalOnlineData.NavigationTime == null ? null : this.TerminalOnlineData.NavigationTime.Value.ToString(Thread.CurrentThread.CurrentUICulture)); }
        }

        /// <summary>
        /// Terminal navigation time
        /// </summary>
        public DateTime? NavigationTime
        {
            get { return this.TerminalOnlineData == null ? (DateTime?)null : this.TerminalOnlineData.NavigationTime; }
        }

        /// <summary>
        /// Terminal's online status
        /// </summary>
        public OnlineStatusViewModel TerminalStatus
        {
            get { return this.terminalStatus; }
            private set
            {
                this.terminalStatus = value;
                this.RaisePropertyChanged("TerminalStatus");
            }
        }

        /// <summary>
        /// Сортировка по статусу
        /// </summary>
        public int StatusSort
        {
            get
            {
                var status = this.TerminalStatus;

                // Negating the byte value of the status turns ascending order into descending
                // order of the enum value. A missing status sorts as 0, the same as an enum value
                // of zero.
                return status == null ? 0 : -(byte)status.Status;
            }
        }

        /// <summary>
        /// Selection status
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                // Skipping equal values avoids raising PropertyChanged again when a selection is
                // set to the value it already has.
                if (this.isSelected == value)
                    return;
                this.isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }

        #endregion

        #region Public methods...

        /// <summary>
        /// Updating status depending on the time of online data
        /// </summary>
        public void UpdateStatus()
        {
            var status = new OnlineStatusViewModel();
            // With no last message time, the status keeps whatever state a fresh
            // OnlineStatusViewModel starts in; no Online, Delay or Offline is set.
            if (this.LastMessageTime != null)
            {
                // The subtraction is Nullable<TimeSpan>, but LastMessageTime was checked non-null
                // above, so timeDif always has a value here. With DelayTime 600 s and OfflineTime
                // 3600 s, a gap of 300 s gives Online, 1800 s gives Delay and 7200 s gives
                // Offline. Both bounds are inclusive, so exactly 600 s is still Online.
                var timeDif = DateTimeHelper.Now - this.LastMessageTime;
                // A message time later than DateTimeHelper.Now gives a negative gap, which is not
                // above DelayTime, so such a terminal counts as Online.
                if (timeDif <= DelayTime)
                    status.SetStatus(OnlineStatus.Online);
                else if (timeDif <= OfflineTime)
                    status.SetStatus(OnlineStatus.Delay);
                else
                    status.SetStatus(OnlineStatus.Offline);
            }

            // A new OnlineStatusViewModel is assigned on every call, so bindings see a new object
            // even when the status has not changed.
            this.TerminalStatus = status;
            // StatusSort is computed from TerminalStatus and has no setter, so it must be raised
            // by hand after the status is replaced.
            this.RaisePropertyChanged("StatusSort");
        }

        /// <summary>
        /// Assigned Scopes
        /// </summary>
        public int[] AssignedScopes
        {
            get { return this.assignedScopes; }
            set
            {
                // No change notification is raised, so bindings do not see a new array.
                this.assignedScopes = value;
            }
        }

        #endregion
    }
}
