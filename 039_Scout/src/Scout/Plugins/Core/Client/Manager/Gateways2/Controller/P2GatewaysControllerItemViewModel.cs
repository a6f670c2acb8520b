using System;
using System.Globalization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Manager.Navigation;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Controller
{
    /// <summary>
    /// Gateway item of <see cref="P2GatewaysControllerViewModel"/>.
    /// </summary>
    public class P2GatewaysControllerItemViewModel : ViewModelBase
    {
        private bool _isConnected;

        /// <summary>
        /// Gets the gateway view model.
        /// </summary>
        public TerminalsGatewayInstanceViewModel Gateway { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="NavigationPanelItem"/> of the gateway.
        /// </summary>
        public NavigationPanelItem NavigationItem { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="P2GatewaysControllerItemViewModel"/> class.
        /// </summary>
        /// <param name="gateway">The gateway.</param>
        public P2GatewaysControllerItemViewModel(TerminalsGatewayInstanceViewModel gateway,NavigationPanelItem navigationItem)
        {
            Gateway = gateway;
            NavigationItem = navigationItem;
        }

        /// <summary> Gets or sets whether the gateway is connected. </summary>
        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                // The flag is mirrored onto the gateway view model so both stay the same; with no
                // gateway only the local value changes.
                _isConnected = value;
                if (Gateway != null)
                {
                    Gateway.IsConnected = value;
                }

                RaisePropertyChanged(nameof(IsConnected));
            }
        }

        /// <summary> Gets the number of how many terminals are considered active. </summary>
        public string ActiveTerminals => Gateway?.State?.ActiveTerminals.ToString(CultureInfo.InvariantCulture)
                                      ?? Resources.StatisticsItemViewModel_NoData;

        /// <summary> Gets the number of how many terminals are connected to the service instance. </summary>
        public string TotalTerminals => Gateway?.State?.TotalTerminals.ToString(CultureInfo.InvariantCulture)
                                     ?? Resources.StatisticsItemViewModel_NoData;

        /// <summary> Gets the text describing online status of the system. </summary>
        public string OnlineStatus => Gateway.State == null || !Gateway.State.IsStarted.HasValue
                                          ? Resources.StatisticsItemViewModel_Disconnected
                                          : Resources.StatisticsItemViewModel_Connected;

        /// <summary> Gets text describing the status of core services. </summary>
        public string CoreStatus
        {
            get
            {
                // A null IsStarted means no data; true and false map to enabled and disabled.
                if (Gateway.State == null || !Gateway.State.IsStarted.HasValue)
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

                return Gateway.State.IsStarted.Value ? Resources.StatisticsItemViewModel_Enabled : Resources.StatisticsItemViewModel_Disabled;
            }
        }

        /// <summary> Gets the text readable memory status. </summary>
        public string MemoryStatus => Gateway?.State != null
                                          ? string.Format(Resources.StatisticsItemViewModel_MemoryStatusFormat,
                                                          Gateway.State.MemoryUsed / 1024 / 1024, Resources.StatisticsItemViewModel_MemoryStatusFormat)
                                          : Resources.StatisticsItemViewModel_NoData;

        /// <summary> Gets the start time of the instance. </summary>
        public string StartTime
        {
            get
            {
                var state = Gateway?.State;
                if (state == null) return Resources.StatisticsItemViewModel_NoData;

                // DateTime.MinValue marks an unknown start time and shows the no-data text.
                if (state.StartTime == DateTime.MinValue)
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

                // The format is fixed, so the text does not follow the user's culture, e.g.
                // 03.07.2024 14:05:09.
                return state.StartTime.ToString("dd.MM.yyyy HH:mm:ss");
            }
        }

        /// <summary> Gets the start time of the instance. </summary>
        public DateTime? StartTimeDateTime
        {
            get
            {
                var state = Gateway?.State;
                if (state == null) return null;

                if (state.StartTime == DateTime.MinValue)
                {
                    return null;
                }

                return state.StartTime;
            }
        }

        /// <summary> Gets the uptime of the instance. </summary>
        public string Uptime
        {
            get
            {
                var state = Gateway?.State;
                if (state == null) return Resources.StatisticsItemViewModel_NoData;

                // Uptime is hidden when the start time is unknown, even if UpTime has a value.
                if (state.StartTime == DateTime.MinValue)
                {
                    return Resources.StatisticsItemViewModel_NoData;
                }

                // Days, then hours, minutes and seconds, e.g. 1 day 2 h 3 min 4 s shows as
                // 1.02:03:04.
                return state.UpTime.ToString(@"d\.hh\:mm\:ss");
            }
        }

        /// <summary> Gets the uptime of the instance. </summary>
        public TimeSpan? UptimeDateTime
        {
            get
            {
                var state = Gateway?.State;
                if (state == null) return null;

                // Unlike Uptime, this checks for zero uptime rather than an unknown start time, so
                // the two can disagree.
                if (state.UpTime == TimeSpan.Zero)
                {
                    return null;
                }

                return state.UpTime;
            }
        }

        /// <summary>
        /// Gets the gateway's ID.
        /// </summary>
        public int GatewayId => Gateway?.GatewayId ?? 0;

        /// <summary>
        /// Gets the gateway's Name.
        /// </summary>
        public string Name => Gateway?.Name ?? string.Empty;

        /// <summary>
        /// Gets the gateway's Description.
        /// </summary>
        public string Description => Gateway?.Description ?? string.Empty;


        /// <summary>
        /// Refresh display of this item.
        /// </summary>
        public void Refresh()
        {
            // Only the listed properties are raised; StartTimeDateTime, UptimeDateTime and
            // GatewayId are not refreshed here.
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Description));
            RaisePropertyChanged(nameof(OnlineStatus));
            RaisePropertyChanged(nameof(CoreStatus));
            RaisePropertyChanged(nameof(ActiveTerminals));
            RaisePropertyChanged(nameof(TotalTerminals));
            RaisePropertyChanged(nameof(Uptime));
            RaisePropertyChanged(nameof(StartTime));
            RaisePropertyChanged(nameof(MemoryStatus));
        }
    }
}
