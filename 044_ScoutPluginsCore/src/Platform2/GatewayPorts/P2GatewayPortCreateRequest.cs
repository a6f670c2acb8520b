/*
 * Immutable request holding everything needed to create a gateway port: the owning gateway id,
 * name, description, protocol and data-source type ids, the matching configurations and the ids of
 * terminals to attach. Unlike P2GatewayPortDto and P2GatewayPortInfo, which hold configurations as
 * raw byte arrays, this request holds them as typed configuration interfaces.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Platform2.GatewayPorts
{
    public sealed class P2GatewayPortCreateRequest
    {
        public readonly int GatewayId;
        public readonly string Name;
        public readonly string Description;
        public readonly Guid ProtocolTypeId;
        public readonly Guid DataSourceTypeId;
        
        /// <summary>
        /// These are typed configuration objects, not serialized bytes; their concrete type is
        /// expected to fit the type ids above.
        /// </summary>
        public readonly IDeviceDataProtocolConfiguration DataProtocolConfiguration;
        public readonly IDeviceDataProviderConfiguration DataProviderConfiguration;
        
        /// <summary>
        /// Terminal ids for the new port; the constructor stores this reference rather than a copy.
        /// </summary>
        public readonly IReadOnlyCollection<int> Terminals;

        public P2GatewayPortCreateRequest(int gatewayId, string name, string description, 
            Guid protocolTypeId, Guid dataSourceTypeId,
            IDeviceDataProtocolConfiguration dataProtocolConfiguration, 
            IDeviceDataProviderConfiguration dataProviderConfiguration, IReadOnlyCollection<int> terminals)
        {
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
