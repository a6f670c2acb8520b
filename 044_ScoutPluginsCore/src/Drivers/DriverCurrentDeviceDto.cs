/*
 * Links a driver id to an optional current device, an optional unit, and an optional error code.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverCurrentDeviceDto
    {
        public int DriverId { get; set; }
        public DeviceId? DeviceId { get; set; }
        public int? UnitId { get; set; }
        public DriversCurrentDeviceErrorCode? ErrorCode { get; set; }
        
    }
}
