/*
 * Builds the default sensor layout for this device type. The layout is thirty-six descriptors:
 * eighteen node metadata channels with indexes 0 through 17, followed by eighteen node controller
 * state channels with indexes 0 through 17. It implements the same provider contract as
 * GelixLiteConfigurationProvider. All six descriptors of that smaller layout (metadata 0 and 1,
 * controller state 0 to 3) appear in this list too, at the start of each block.
 */
using Scout.Plugins.Core.Devices;
namespace Scout.Plugins.Core.CoreDevices
{
    /// <summary>
    /// The class holds no fields or state, so one instance can serve any number of calls and each
    /// call gives the same layout.
    /// </summary>
    public class ScoutDevicesConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        /// <summary>
        /// Each call passes a newly allocated descriptor array to a new DeviceConfiguration, so no
        /// array instance is shared between calls or between configurations returned by this
        /// method.
        /// </summary>
        public Devices.DeviceConfiguration CreateDefaultConfiguration()
        {
            // Indexes in each block run contiguously from 0 with no gaps or repeats, so each
            // block's size is its highest index plus one (17 + 1 = 18, twice, giving 36). Every
            // data type and index pair appears exactly once. All metadata descriptors come before
            // all controller state descriptors. A new channel of either type would take the next
            // index, 18, at the end of its block.
            return new DeviceConfiguration(new[]
                                               {
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 0),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 1),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 2),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 3),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 4),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 5),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 6),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 7),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 8),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 9),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 10),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 11),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 12),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 13),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 14),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 15),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 16),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeMetadata, 17),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 0),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 1),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 2),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 3),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 4),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 5),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 6),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 7),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 8),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 9),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 10),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 11),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 12),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 13),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 14),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 15),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 16),
                                                   new DeviceSensorDescriptor(DeviceSensorDataType.NodeControllerState, 17)
                                               });
        }
    }
}
