/*
 * Builds the default sensor list for ArusNavi devices from ArusNaviSensors.Sensors. Single-item
 * entries keep their position and name. Multi-item entries expand into one descriptor per item, at
 * consecutive positions.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.CoreProtocols.ArusNavi;

namespace Scout.Plugins.Core.Devices.ConfigurationProviders
{
    public class ArusNaviConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        public DeviceConfiguration CreateDefaultConfiguration()
        {
            var sensors = new List<DeviceSensorDescriptor>();
            foreach (var sensor in ArusNaviSensors.Sensors)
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
                        // The label uses i directly, so numbering starts at 0: Position 5 with
                        // MaxItems 2 gives "Name - №0" at 5 and "Name - №1" at 6.
                        DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, (ushort)(sensor.Value.Position + i), sensor.Value.Name + string.Format(" - №{0}", i));
                        sensors.Add(descriptor);
                    }
                }
            }
            return new DeviceConfiguration(sensors);
        }
    }
}
