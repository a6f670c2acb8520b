/*
 * Builds the default sensor list for Omnicomm devices from OmnicommSensors.Sensors. Single-item
 * entries keep their position and name. Multi-item entries expand into consecutive positions
 * labelled from №1 upward.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.CoreProtocols.Omnicomm;

namespace Scout.Plugins.Core.Devices.ConfigurationProviders
{
    public class OmnicommConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        public DeviceConfiguration CreateDefaultConfiguration()
        {
            var sensors = new List<DeviceSensorDescriptor>();
            foreach (var sensor in OmnicommSensors.Sensors)
            {
                if (sensor.Value.MaxItems == 1)
                {
                    DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, sensor.Value.Position, sensor.Value.Name);
                    sensors.Add(descriptor);
                }
                else
                {
                    for (int i = 0; i < sensor.Value.MaxItems; i++)
                    {
                        // Example: Position 30 with MaxItems 2 yields "Name - №1" at 30 and "Name
                        // - №2" at 31.
                        DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, (ushort)(sensor.Value.Position + i), sensor.Value.Name + string.Format(" - №{0}", i + 1));
                        sensors.Add(descriptor);
                    }
                }
            }
            return new DeviceConfiguration(sensors);
        }
    }
}
