/*
 * Immutable runtime view of one gateway port. It holds the port's identity and type ids, its
 * current GatewayPortState, a started flag, and both configurations as raw bytes. Unlike
 * P2GatewayPortDto, it has no description or terminal list.
 */
using System;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Platform2.GatewayPorts
{
    public class P2GatewayPortInfo
    {
        public readonly int DomainPortId;
        public readonly int GatewayId;
        public readonly string Name;
        /// <summary>
        /// State and started flag are separate values set independently by the constructor; nothing
        /// here ties one to the other.
        /// </summary>
        public readonly GatewayPortState PortState;
        public readonly bool IsStarted;
        public readonly Guid ProtocolTypeId;
        public readonly Guid DataSourceTypeId;
        public readonly Byte[] DataProtocolConfiguration;
        public readonly Byte[] DataProviderConfiguration;

        public P2GatewayPortInfo(int domainPortId, int gatewayId, string name, GatewayPortState portState, bool isStarted, Guid protocolTypeId, Guid dataSourceTypeId, byte[] dataProtocolConfiguration, byte[] dataProviderConfiguration)
        {
            DomainPortId = domainPortId;
            GatewayId = gatewayId;
            Name = name;
            PortState = portState;
            IsStarted = isStarted;
            ProtocolTypeId = protocolTypeId;
            DataSourceTypeId = dataSourceTypeId;
            DataProtocolConfiguration = dataProtocolConfiguration;
            DataProviderConfiguration = dataProviderConfiguration;
        }
    }
}
