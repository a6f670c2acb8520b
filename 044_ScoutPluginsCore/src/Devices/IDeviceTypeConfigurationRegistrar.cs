/*
 * Contract for registering and unregistering a device type configuration by its Guid.
 */
using System;

namespace Scout.Plugins.Core.Devices
{
    public interface IDeviceTypeConfigurationRegistrar
    {
        void RegisterDeviceTypeConfiguration(Guid deviceTypeId);
        void UnregisterDeviceTypeConfiguration(Guid deviceTypeId);
    }
}
