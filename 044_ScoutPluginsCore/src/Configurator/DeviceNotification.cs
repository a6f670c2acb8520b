/*
 * Pairs a device with raw notification bytes from notification queries.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Configurator
{
    public class DeviceNotification
    {
        public DeviceId   DeviceId { get; set; }

        public byte[]   Notification { get; set; }
    }
}
