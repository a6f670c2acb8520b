/*
 * Immutable request to act on one terminal's assignment to one port. It carries the port and
 * gateway ids and names, the terminal id, and the PortAssignmentActionType to apply. The private
 * setters are assigned only in the constructor.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model
{
    public class TerminalPortAssignmentRequest
    {
        public int PortId { get; private set; }
        public string PortName { get; private set; }
        public int GatewayId { get; private set; }
        public string GatewayName { get; private set; }
        public int TerminalId { get; private set; }
        public PortAssignmentActionType ActionType { get; private set; }

        /// <summary>
        /// Each argument goes straight into its property with no validation, so ids and names are
        /// taken as given.
        /// </summary>
        public TerminalPortAssignmentRequest(int portId, string portName, int gatewayId, string gatewayName, int terminalId, PortAssignmentActionType actionType)
        {
            PortId = portId;
            PortName = portName;
            GatewayId = gatewayId;
            GatewayName = gatewayName;
            TerminalId = terminalId;
            ActionType = actionType;
        }
    }
}
