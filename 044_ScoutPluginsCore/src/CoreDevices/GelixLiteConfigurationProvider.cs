/*
 * Builds the default sensor layout for this device type. The layout is six descriptors: two node
 * metadata channels with indexes 0 and 1, followed by four node controller state channels with
 * indexes 0 to 3. Each call allocates a new descriptor array.
 */
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.CoreDevices;
namespace Scout.Plugins.Core.CoreDevices
{
    public class GelixLiteConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        public Devices.DeviceConfiguration CreateDefaultConfiguration()
        {
            // The array order sets the descriptor order in the configuration, and each data type
            // and index pair appears once.
            return new DeviceConfiguration(new[]
                                               {
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 0),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 1),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 0),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 1),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 2),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 3)
                                               });
        }
    }
}
