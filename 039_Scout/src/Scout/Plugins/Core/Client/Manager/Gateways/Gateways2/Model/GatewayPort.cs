/*
 * Immutable record of one gateway port for display. It holds the port and gateway ids and names,
 * whether the port is started and its state, the ids of its assigned terminals, protocol and
 * provider names with configuration display texts, whether the assignment may change, and the
 * protocol type id. Every field is readonly and is set only by the constructor.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model
{
    public class GatewayPort
    {
        public readonly int PortId;
        public readonly string PortName;
        public readonly int GatewayId;
        public readonly string GatewayName;
        public readonly bool IsStarted;
        public readonly GatewayPortState PortState;
        public readonly IReadOnlyCollection<int> AssignedTerminals; 
        public readonly string ProtocolName;
        public readonly string ProviderName;
        public readonly string ProviderConfigurationDisplayText;
        public readonly string ProtocolConfigurationDisplayText;
        public readonly bool CanChangeAssignment;
        public readonly Guid ProtocolTypeId;

        /// <summary>
        /// The parameter order differs from the field order: canChangeAssignment comes before
        /// isStarted, and protocolTitle comes before dataProviderTitle. Swapping either pair of
        /// same-typed arguments still compiles, so check call sites when editing this signature.
        /// </summary>
        public GatewayPort(int portId, string portName, int gatewayId, string gatewayName, bool canChangeAssignment, bool isStarted, GatewayPortState portState, string protocolTitle, string dataProviderTitle, string providerConfigurationDisplayText, string protocolConfigurationDisplayText, IReadOnlyCollection<int> assignedTerminals, Guid protocolTypeId)
        {
            this.PortId = portId;
            this.PortName = portName;
            this.GatewayId = gatewayId;
            this.GatewayName = gatewayName;
            this.IsStarted = isStarted;
            this.PortState = portState;
            // The data provider title becomes ProviderName and the protocol title becomes
            // ProtocolName, so parameter and field names do not match.
            this.ProviderName = dataProviderTitle;
            this.ProtocolName = protocolTitle;
            this.ProviderConfigurationDisplayText = providerConfigurationDisplayText;
            this.ProtocolConfigurationDisplayText = protocolConfigurationDisplayText;
            // The collection reference is kept as passed, with no null check.
            this.AssignedTerminals = assignedTerminals;
            this.CanChangeAssignment = canChangeAssignment;
            this.ProtocolTypeId = protocolTypeId;
        }
    }
}
