/*
 * Wraps a DeviceId array that only the constructor sets; the array is kept by reference, so its
 * elements stay writable.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Terminals
{
    public class DeviceIdsCollection
    {
        public DeviceIdsCollection(DeviceId[] deviceIds)
        {
            DeviceIds = deviceIds;
        }

        public DeviceId[] DeviceIds { get; private set; }
    }
}
