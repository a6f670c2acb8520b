/*
 * Immutable data for one gateway port. It holds the port and gateway ids, the name and
 * description, the Guid ids of the data provider and protocol, their configuration objects, and
 * the ids of assigned terminals. Unlike GatewayPort, it carries live configuration objects rather
 * than display text.
 */
using System;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Ports
{
    public class P2GatewayPortViewModel
    {
        public int PortId { get; private set; }
        public int GatewayId { get; private set; }
        public string PortName { get; private set; }
        public string Description { get; private set; }
        public Guid DataProvider { get; private set; }
        public Guid Protocol { get; private set; }
        public IDeviceDataProviderConfiguration DataProviderConfiguration { get; private set; }
        public IDeviceDataProtocolConfiguration ProtocolConfiguration { get; private set; }
        /// <summary>
        /// A readonly field, unlike the private-set properties. The compiler stops it from being
        /// reassigned anywhere after construction.
        /// </summary>
        public readonly IReadOnlyCollection<int> AssignedTerminals;

        /// <summary>
        /// assignedTerminals comes first here, unlike the property order. dataProvider and protocol
        /// are both Guid, so swapping them at a call site compiles without error.
        /// </summary>
        public P2GatewayPortViewModel(IReadOnlyCollection<int> assignedTerminals, int portId, int gatewayId, string portName, string description, Guid dataProvider, Guid protocol, IDeviceDataProviderConfiguration dataProviderConfiguration, IDeviceDataProtocolConfiguration protocolConfiguration)
        {
            this.AssignedTerminals = assignedTerminals;
            this.PortId = portId;
            this.GatewayId = gatewayId;
            this.PortName = portName;
            this.Description = description;
            this.DataProvider = dataProvider;
            this.Protocol = protocol;
            this.DataProviderConfiguration = dataProviderConfiguration;
            this.ProtocolConfiguration = protocolConfiguration;
        }
    }
}
