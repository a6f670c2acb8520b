/*
 * Immutable snapshot of a stored gateway port: its domain id, gateway id, name, description,
 * protocol and data-source type ids, both configurations as already-serialized byte arrays, and
 * the ids of its assigned terminals.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Platform2.GatewayPorts
{
    public sealed class P2GatewayPortDto
    {        
        /// <summary>
        /// Domain id of the stored port, which P2GatewayPortInfo also has and
        /// P2GatewayPortCreateRequest does not.
        /// </summary>
        public readonly int DomainPortId;     
        public readonly int GatewayId;
        public readonly string Name;
        public readonly string Description;
        public readonly Guid ProtocolTypeId;
        public readonly Guid DataSourceTypeId;
        /// <summary>
        /// Raw bytes, in contrast to the typed configuration objects carried by the create and
        /// update requests.
        /// </summary>
        public readonly Byte[] DataProtocolConfiguration;
        public readonly Byte[] DataProviderConfiguration;
        
        public readonly IReadOnlyCollection<int> AssignedTerminals;

        public P2GatewayPortDto(int domainPortId, int gatewayId, string name, string description, Guid protocolTypeId, Guid dataSourceTypeId, byte[] dataProtocolConfiguration, byte[] dataProviderConfiguration, IReadOnlyCollection<int> assignedTerminals)
        {
            DomainPortId = domainPortId;
            GatewayId = gatewayId;
            Name = name;
            Description = description;
            ProtocolTypeId = protocolTypeId;
            DataSourceTypeId = dataSourceTypeId;
            DataProtocolConfiguration = dataProtocolConfiguration;
            DataProviderConfiguration = dataProviderConfiguration;
            AssignedTerminals = assignedTerminals;
        }
    }
}
