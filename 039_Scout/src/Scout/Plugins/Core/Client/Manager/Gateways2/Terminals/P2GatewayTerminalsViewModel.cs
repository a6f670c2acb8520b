/*
 * Backs a gateway's terminals tab: it loads the gateway's terminal list, attaches online sensor
 * data to each terminal, sums their message counts and restores the previous selection. Init loads
 * only once, while Refresh through the tab interface or RefreshCommand reloads every time.
 * RefreshCommand is enabled only while IsConnected is true. A refresh awaits three calls in order:
 * the terminal list, online data for those terminal ids, then a fresh gateway record. After all
 * three, it replaces the wrapped gateway view model and raises notices for every property. That is
 * how the gateway-derived strings such as UpTime get re-read.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using static Scout.Infrastructure.Logging.LogManager;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance;
using Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance;
using Scout.Plugins.Core.Client.Manager.Gateways2.Gateways;
using Scout.Plugins.Core.Client.OnlineData;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.Platform2.Gateways;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Terminals;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Terminals
{
    public sealed class P2GatewayTerminalsViewModel : ViewModelBase, IP2GatewayInstanceTabViewModel
    {
        /// <summary>
        /// Source for the pass-through gateway strings. Each refresh swaps in a new wrapper rather
        /// than changing this one.
        /// </summary>
        private P2GatewayViewModel _gateway = null;
        private ObservableCollection<GatewayTerminalViewModel> _terminals;
        private ObservableCollection<GatewayTerminalViewModel> _precessTerminals;
        private GatewayTerminalViewModel _selectedTerminal;
        private string _fullSearchText;
        private long _totalMessages;
        private bool _isConnected;

        public P2GatewayTerminalsViewModel(P2GatewayInfoV2 gateway)
        {
            _gateway = new P2GatewayViewModel(gateway);
            IsRefreshed = false;
            RefreshCommand = new DelegateCommand(OnRefresh, OnRefreshCanExecute);
        }

        #region P2GatewayTerminalsViewModel

        public ObservableCollection<GatewayTerminalViewModel> Terminals
        {
            get
            {
                return _terminals;
            }
            set
            {
                // Raises no change notice; the new collection reaches bound views through
                // RaiseAllPropertiesChanged at the end of OnRefresh.
                _terminals = value;
            }
        }

        public GatewayTerminalViewModel SelectedTerminal
        {
            get
            {
                return _selectedTerminal;
            }

            set
            {
                _selectedTerminal = value;
                RaisePropertyChanged("SelectedTerminal");
            }
        }

        public string FullSearchText
        {
            get
            {
                return _fullSearchText;
            }

            set
            {
                // An unchanged value returns early, so no notice is raised.
                if (_fullSearchText == value)
                {
                    return;
                }

                _fullSearchText = value;
                RaisePropertyChanged("FullSearchText");
            }
        }

        public string StartTime
        {
            get { return _gateway?.StartTime; }
        }

        public string UpTime
        {
            get { return _gateway?.UpTime; }
        }

        public string TotalTerminals
        {
            get { return _gateway.TotalTerminals; }
        }

        public string Name
        {
            get { return _gateway?.Name; }
        }

        public string ActiveTerminals
        {
            get { return _gateway?.ActiveTerminals; }
        }

        public long TotalMessages
        {
            get
            {
                return _totalMessages;
            }

            set
            {
                _totalMessages = value;
                RaisePropertyChanged("TotalMessages");
            }
        }

        #endregion


        #region P2GatewayTerminalsViewModel

        public DelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// IsRefreshed becomes true only when a refresh runs to the end, so a load that returned
        /// early lets the next Init try again.
        /// </summary>
        public void Init()
        {
            if (IsRefreshed)
            {
                return;
            }
            OnRefresh();
        }

        public bool IsRefreshed { get; private set; }

        void IP2GatewayInstanceTabViewModel.Refresh()
        {
            OnRefresh();
        }
        #endregion


        /// <summary>
        /// async void: Init, Refresh and the command start it without awaiting, and control returns
        /// to them at the first await.
        /// </summary>
        private async void OnRefresh()
        {
            // GatewayId is an int, so this is true only when the wrapper itself is null.
            if (_gateway?.GatewayId == null)
            {
                return;
            }

            if (_gateway?.GatewayId == null)
            {
                return;
            }

            IsBusy = true;

            // Captured before loading so the same terminal id can be reselected after the
            // collection is rebuilt.
            var lastTerminal = SelectedTerminal;

            TerminalDto[] terminals;

            try
            {
                var data = await P2GatewaysModel.Instance.GetGatewayTerminals(_gateway.GatewayId);
                terminals = data?.Terminals;

                // A null response or terminal array leaves the current list, TotalMessages and
                // IsRefreshed as they were.
                if (data == null || terminals == null)
                {
                    IsBusy = false;
                    return;
                }
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ErrorException("OnRefresh", ex);
                IsBusy = false;
                return;
            }

            // Keyed by TerminalId: null entries are skipped, and a duplicate id keeps the last
            // view model. The keys are the exact ids sent in the online-data request.
            var toDispleyTerminals = new Dictionary<int, GatewayTerminalViewModel>();

            foreach (var terminal in terminals)
            {
                if (terminal == null)
                {
                    continue;
                }

                var terminalVm = new GatewayTerminalViewModel(terminal);
                toDispleyTerminals[terminal.TerminalId] = terminalVm;
            }

            // The three day counters requested for every terminal in one call.
            var sensorCollection = new List<SensorDefinition>
            {
                new SensorDefinition(SensorCore.DAY_U64_LOCAL),
                new SensorDefinition(SensorEx.DAY_U64_LOCAL_TERMINAL),
                new SensorDefinition(SensorCore.DAY_U64_PAKETS)
            };

            var req = new TerminalOnlineDataRequest(
                toDispleyTerminals.Keys.ToArray(),
                false,
                true,
                false,
                false,
                true,
                sensorCollection.ToArray()
            );

            var onlineData = await OnlineDataModel.Instance.RequestOnlineDataForTerminals(req);
            // If the request does not succeed, the terminals are still shown without online data,
            // and TotalMessages keeps its previous value.
            if (onlineData?.IsSuccess == true)
            {
                long terminalsMessageCountSum = 0;
                foreach (var terminal in onlineData.Data ?? new TerminalOnlineDataDto[0])
                {
                    if (terminal == null)
                    {
                        continue;
                    }

                    if (toDispleyTerminals.TryGetValue(terminal.TerminalId, out var terminalVm) && terminalVm != null)
                    {
                        terminalVm.TerminalOnlineData = terminal;
                    }

                    // An id that is not in the dictionary leaves terminalVm null and adds 0. For
                    // example, matched terminals with 120 and 30 messages give a sum of 150.
                    terminalsMessageCountSum += terminalVm?.TotalMessages ?? 0;
                }

                TotalMessages = terminalsMessageCountSum;
            }

            Terminals = new ObservableCollection<GatewayTerminalViewModel>(toDispleyTerminals.Values.ToArray());

            if (lastTerminal != null)
            {
                // The out argument reuses lastTerminal, so a match on TerminalId selects the
                // rebuilt instance. When that id is gone, the first terminal is selected instead,
                // or null if the list is empty.
                if (toDispleyTerminals.TryGetValue(lastTerminal.TerminalId, out lastTerminal) && lastTerminal!=null)
                {
                    SelectedTerminal = lastTerminal;
                }
                else
                {
                    SelectedTerminal = Terminals.FirstOrDefault();
                }
            }
            else
            {
                SelectedTerminal = Terminals.FirstOrDefault();
            }


            // Fetched last; a null result keeps the old wrapper and its strings.
            var gateway = await P2GatewaysModel.Instance.GetGatewayV2(_gateway.GatewayId);
            if (gateway != null)
            {
                _gateway = new P2GatewayViewModel(gateway);
            }

            IsRefreshed = true;
            IsBusy = false;
            // Single notice for all properties, covering Terminals and the gateway-derived strings
            // that have no setters of their own.
            RaiseAllPropertiesChanged();
        }

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }

            set
            {
                _isConnected = value;
                // Re-evaluates RefreshCommand so that its enabled state follows the connection.
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        private bool OnRefreshCanExecute()
        {
            return IsConnected;
        }
    }
}
