/*
 * Names one device within a session for notification calls.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Configurator
{
    public class DeviceRequest
    {
        public DeviceId DeviceId { get; set; }

		public string SessionId { get; set; }
    }
}
