/*
 * Request to assign devices as terminals on a gateway port. The constructor's dataSourceTypeId
 * argument is stored in DataProviderTypeId. GatewayWriter writes GatewayId, PortId,
 * ProtocolTypeId, DataProviderTypeId and then DeviceIds, in that order.
 */
namespace Scout.Plugins.Core.TerminalGateway.Terminals
{
    using System;

    using Scout.Infrastructure.Devices;
    using Scout.Plugins.Core.TerminalGateway.Ports;

    public class GatewayPortTerminalsAssignRequest
    {
        public GatewayPortTerminalsAssignRequest(
                int gatewayId,
                Guid portId,
                Guid protocolTypeId,
                Guid dataSourceTypeId,
                DeviceId[] deviceIds)
        {
            this.GatewayId = gatewayId;
            this.PortId = portId;
            this.ProtocolTypeId = protocolTypeId;
            this.DataProviderTypeId = dataSourceTypeId;
            this.DeviceIds = deviceIds;
        }
        
        public int GatewayId { get; set; }
        
        public Guid PortId { get; set; }
        
        public Guid ProtocolTypeId { get; set; }
        
        public Guid DataProviderTypeId { get; set; }
        
        /// <summary>
        /// Written by GatewayWriter with WriteArray, not the nullable array method.
        /// </summary>
        public DeviceId[] DeviceIds { get; set; }
    }
}
