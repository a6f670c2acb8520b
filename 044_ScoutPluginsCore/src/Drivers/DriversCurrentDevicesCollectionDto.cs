/*
 * Wraps the current device entries of several drivers as one object.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriversCurrentDevicesCollectionDto
    {
        public DriverCurrentDeviceDto[] DriversDevices { get; set; }
    }
}
