using System.Collections.Generic;
using JetBrains.Annotations;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Platform2.Gateways;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance
{
    /// <summary>
    /// Context of a gateway instance.
    /// </summary>
    public class P2GatewayInstanceContext
    {
        /// <summary>
        /// Gets or sets the gateway.
        /// </summary>
        [CanBeNull]
        public P2GatewayInfo Gateway { get; set; }


        /// <summary> Gets the configured terminals of the gateway. </summary>
        [NotNull]
        public Dictionary<int, DeviceId> GatewayTerminals { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="P2GatewayInstanceContext"/> class.
        /// </summary>
        /// <param name="gateway">The gateway.</param>
        public P2GatewayInstanceContext(P2GatewayInfo gateway)
        {
            // The dictionary is created here so GatewayTerminals is never null after construction,
            // matching its NotNull attribute.
            GatewayTerminals = new Dictionary<int, DeviceId>();
            // The gateway may be null; callers must check it before use.
            Gateway = gateway;
        }
    }
}
