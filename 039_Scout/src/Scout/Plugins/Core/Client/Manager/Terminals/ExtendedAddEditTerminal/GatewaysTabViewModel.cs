/*
 * Shows one terminal's gateway ports as a list of per-port view models and turns the user's
 * assignment edits into assign and unassign requests. The constructor and OnDeviceTypeChanged both
 * start a load that fetches the terminal gateway ports from the shared P2GatewaysModel instance.
 * The load filters the ports by protocol for the device type and replaces GatewayPorts with a new
 * collection. GetAssignmentRequests then compares each port's assignment state at load time with
 * its current state. IsBusy is set for the length of the load, and load errors are logged and
 * shown as an alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
    public class GatewaysTabViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once at construction and used only by reloads, because GetAssignmentRequests takes
        /// its terminal id as a parameter.
        /// </summary>
        private readonly int _terminalId;

        private ObservableCollection<TerminalGatewayPortViewModel> _gatewayPorts;
        public ObservableCollection<TerminalGatewayPortViewModel> GatewayPorts
        {
            get
            {
                return _gatewayPorts;
            }
            set
            {
                _gatewayPorts = value;
                // Each load replaces the whole collection, so the previous port view models are
                // discarded and bindings switch to the new list.
                this.RaisePropertyChanged("GatewayPorts");
            }
        }

        private TerminalGatewayPortViewModel _selectedPort;
        public TerminalGatewayPortViewModel SelectedPort
        {
            get
            {
                return _selectedPort;
            }
            set
            {
                _selectedPort = value;
                this.RaisePropertyChanged("SelectedPort");
            }
        }

        private bool _isTabEnabled;
        public bool IsTabEnabled
        {
            get
            {
                return _isTabEnabled;
            }
            set
            {
                _isTabEnabled = value;
                this.RaisePropertyChanged("IsTabEnabled");
            }
        }

        public GatewaysTabViewModel(TerminalDto terminal, bool isAdmin)
        {
            // Users who are not admins get the tab disabled.
            IsTabEnabled = isAdmin;
            _terminalId = terminal.TerminalId;
            // This is not awaited, so the constructor returns before any ports arrive and
            // GatewayPorts stays null until the load completes.
            LoadGatewayPortsAsync(terminal.DeviceId.DeviceType, terminal.TerminalId);

        }

        public void OnDeviceTypeChanged(Guid deviceType)
        {
            // The terminal id recorded at construction is passed, so the reloaded ports keep
            // their assignment state for this terminal.
            LoadGatewayPortsAsync(deviceType, _terminalId);
        }

        /// <summary>
        /// Callers cannot await this async void method, so every exception is caught inside it.
        /// </summary>
        private async void LoadGatewayPortsAsync(Guid a_deviceType, int a_terminalId = 0)
        {
            IsBusy = true;
            try
            {
                var ports =
                    await P2GatewaysModel.Instance.GetTerminalGatewayPorts();

                if (ports == null)
                {
                    // A null result leaves GatewayPorts unchanged and only clears IsBusy.
                    this.IsBusy = false;
                    return;
                }

                IEnumerable<GatewayPort> filteredPorts = ports;

                // With an empty device type no filter is applied. With an MT800 device only ports
                // using the MT800 protocol are kept, and with any other device type only the
                // non-MT800 ports are kept.
                if (a_deviceType != Guid.Empty)
                {
                    filteredPorts = a_deviceType == ScoutDevices.ScoutMt800
                        ? ports.Where(p => p.ProtocolTypeId == ScoutProtocols.ScoutMt800)
                        : ports.Where(p => p.ProtocolTypeId != ScoutProtocols.ScoutMt800);
                }

                // ToArray runs the deferred Where filter once, before the collection is built.
                var terminalGatewayViewModels =
                    filteredPorts.Select(port => new TerminalGatewayPortViewModel(port, a_terminalId)).ToArray();

                GatewayPorts = new ObservableCollection<TerminalGatewayPortViewModel>(terminalGatewayViewModels);

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // After the error is logged and shown, GatewayPorts keeps whatever value it had
                // before this load.
                LogManager.ExceptionLog.ErrorException("LoadGatewayPortsAsync", ex);
                DialogHelper.ShowAlertMessage(Resources.P2GatewaysControllerViewModel_RefreshError, null);
                IsBusy = false;
            }
        }

        /// <summary>
        /// A port assigned at load and cleared now yields Unassign, and a port not assigned at load
        /// and set now yields Assign. Ports whose state is unchanged yield nothing, so an untouched
        /// list gives an empty collection.
        /// </summary>
        public IReadOnlyCollection<TerminalPortAssignmentRequest> GetAssignmentRequests(int terminalId)
        {
            var terminalPorts = GatewayPorts;
            if (terminalPorts == null)
            {
                // Null means the ports have not loaded yet, which is different from an empty
                // result meaning nothing changed.
                return null;
            }

            var changeLst = new List<TerminalPortAssignmentRequest>();

            foreach (TerminalGatewayPortViewModel t2GWP in terminalPorts)
            {
                // Null entries are skipped.
                if (t2GWP != null)
                {
                    if (t2GWP.IsTerminalAssignedAtInit && !t2GWP.IsTerminalAssignedNow)
                    {
                        TerminalPortAssignmentRequest newRequest = new TerminalPortAssignmentRequest(t2GWP.PortId, t2GWP.PortName, t2GWP.GatewayId, t2GWP.GatewayName, terminalId, PortAssignmentActionType.Unassign);
                        changeLst.Add(newRequest);
                    }

                    if (!t2GWP.IsTerminalAssignedAtInit && t2GWP.IsTerminalAssignedNow)
                    {
                        TerminalPortAssignmentRequest newRequest = new TerminalPortAssignmentRequest(t2GWP.PortId, t2GWP.PortName, t2GWP.GatewayId, t2GWP.GatewayName, terminalId, PortAssignmentActionType.Assign);
                        changeLst.Add(newRequest);
                    }
                }
            }

            return new ReadOnlyCollection<TerminalPortAssignmentRequest>(changeLst);
        }
    }
}
