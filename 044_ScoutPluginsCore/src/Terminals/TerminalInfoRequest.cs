/*
 * Lookup request keyed by device id. The parameterless constructor lets
 * TerminalConfigurationReader fill DeviceId through an initializer.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Terminals
{
    public class TerminalInfoRequest
    {
        public TerminalInfoRequest(DeviceId deviceId)
        {
            DeviceId = deviceId;
        }

        public TerminalInfoRequest()
        {
        }

        public DeviceId DeviceId { get; set; }
    }
}
