/*
 * Immutable reply to a terminal port assignment. It repeats the port, gateway and terminal
 * identity of the request and adds an optional error code and error text. All properties are set
 * once in the constructor.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model
{
    public class TerminalPortAssignmentResponse
    {
        public int PortId { get; private set; }
        public string PortName { get; private set; }
        public int GatewayId { get; private set; }
        public string GatewayName { get; private set; }
        public int TerminalId { get; private set; }
        /// <summary>
        /// This is nullable, so readers must handle a response with no error code. ErrorText is
        /// passed separately and is not derived from this value.
        /// </summary>
        public TerminalPortAssignmentErrorCode? ErrorCode { get; private set; }
        public string ErrorText { get; private set; }


        public TerminalPortAssignmentResponse(int portId, string portName, int gatewayId, string gatewayName, int terminalId, TerminalPortAssignmentErrorCode? errorCode, string errorText)
        {
            PortId = portId;
            PortName = portName;
            GatewayId = gatewayId;
            GatewayName = gatewayName;
            TerminalId = terminalId;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }
    }
}
