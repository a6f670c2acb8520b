/*
 * Immutable request to change an existing gateway port. It mirrors P2GatewayPortCreateRequest
 * field for field but adds PortId to select the port to update. Like the create request, it
 * carries typed configuration interfaces rather than byte arrays.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Platform2.GatewayPorts
{
    public class P2GatewayPortUpdateRequest
    {
        /// <summary>
        /// Id of the port being updated, which is the one field the create request lacks.
        /// </summary>
        public readonly int PortId;
        public readonly int GatewayId;
        public readonly string Name;
        public readonly string Description;
        public readonly Guid ProtocolTypeId;
        public readonly Guid DataSourceTypeId;
        
        public readonly IDeviceDataProtocolConfiguration DataProtocolConfiguration;
        public readonly IDeviceDataProviderConfiguration DataProviderConfiguration;
        
        /// <summary>
        /// Terminal ids the port should have after the update; the constructor keeps this reference
        /// without copying it.
        /// </summary>
        public readonly IReadOnlyCollection<int> Terminals;

        public P2GatewayPortUpdateRequest(int portId, int gatewayId, string name, string description, 
            Guid protocolTypeId, Guid dataSourceTypeId,
            IDeviceDataProtocolConfiguration dataProtocolConfiguration, 
            IDeviceDataProviderConfiguration dataProviderConfiguration, IReadOnlyCollection<int> terminals)
        {
            PortId = portId;
            GatewayId = gatewayId;
            Name = name;
            Description = description;            
            ProtocolTypeId = protocolTypeId;
            DataSourceTypeId = dataSourceTypeId;
            DataProtocolConfiguration = dataProtocolConfiguration;
            DataProviderConfiguration = dataProviderConfiguration;
            Terminals = terminals;
        }
    }
}
