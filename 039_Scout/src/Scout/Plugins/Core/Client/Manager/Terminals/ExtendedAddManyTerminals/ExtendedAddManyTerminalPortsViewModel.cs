/*
 * Wraps each gateway port in a TerminalGatewayPortViewModel for a tab used when adding several
 * terminals at once. It then turns the ports marked as assigned into assign requests for a given
 * set of terminal ids. Setting either property raises a change notification so bound controls
 * refresh.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
using Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
    public class ExtendedAddManyTerminalPortsViewModel: ViewModelBase
    {
        public ExtendedAddManyTerminalPortsViewModel(GatewayPort[] ports, bool isAdmin)
        {
            IsTabEnabled = isAdmin;
            // A null port array yields an empty collection instead of null, so the bound list
            // always exists.
            GatewayPorts = (ports == null)
                ? new ObservableCollection<TerminalGatewayPortViewModel>()
                : new ObservableCollection<TerminalGatewayPortViewModel>(ports.Select(port => new TerminalGatewayPortViewModel(port)));
        }

        public ObservableCollection<TerminalGatewayPortViewModel> GatewayPorts
        {
            get { return _gatewayPorts; }
            set
            {
                _gatewayPorts = value;
                RaisePropertyChanged("GatewayPorts");
            }
        }

        public bool IsTabEnabled
        {
            get { return _isTabEnabled; }
            set
            {
                _isTabEnabled = value;
                RaisePropertyChanged("IsTabEnabled");
            }
        } 

        public IReadOnlyCollection<TerminalPortAssignmentRequest> GetAssignmentRequestsForTerminals(IReadOnlyList<int> terminalIds)
        {
            // Reads the property once so the null check and the loop use the same collection, even
            // if GatewayPorts is replaced in between.
            var localGatewayPorts = GatewayPorts;
            // Returns null, not an empty collection, when there are no ports or no terminal ids,
            // so callers must check for null.
            if (localGatewayPorts == null|| terminalIds == null || terminalIds.Count == 0)
            {
                return null;
            }

            var result = new List<TerminalPortAssignmentRequest>();
            foreach (var terminalGatewayPortViewModel in localGatewayPorts)
            {
                if (terminalGatewayPortViewModel == null)
                {
                    continue;
                }

                // Ports not marked as assigned produce no requests.
                if (terminalGatewayPortViewModel.IsTerminalAssignedNow)
                {
                    // Builds one request per assigned port and terminal: two assigned ports and
                    // three terminal ids give six requests, grouped by port.
                    foreach (var terminalId in terminalIds)
                    {
                        var assignment = new TerminalPortAssignmentRequest(
                            terminalGatewayPortViewModel.PortId,
                            terminalGatewayPortViewModel.PortName,
                            terminalGatewayPortViewModel.GatewayId,
                            terminalGatewayPortViewModel.GatewayName,
                            terminalId,
                            PortAssignmentActionType.Assign);
                        result.Add(assignment);
                    }
                }
            }
            return new ReadOnlyCollection<TerminalPortAssignmentRequest>(result);
        }

        private ObservableCollection<TerminalGatewayPortViewModel> _gatewayPorts;
        private bool _isTabEnabled;
    }
}
