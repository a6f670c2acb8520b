/*
 * Builds the default sensor list for Taltetix IPS 2.0 devices from TaltetixSensors.Sensors.
 * Single-item entries keep their position and name. Multi-item entries expand into consecutive
 * positions.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0;

namespace Scout.Plugins.Core.Devices.ConfigurationProviders
{
    public class TaltetixIPS_2_0_ConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        public DeviceConfiguration CreateDefaultConfiguration()
        {
            var sensors = new List<DeviceSensorDescriptor>();
            foreach (var sensor in TaltetixSensors.Sensors)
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
                        // The number is appended with no separator, starting at 1. Name "Temp"
                        // with MaxItems 2 at Position 8 gives "Temp1" at 8 and "Temp2" at 9.
                        DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, (ushort)(sensor.Value.Position + i), sensor.Value.Name + string.Format("{0}", i + 1));
                        sensors.Add(descriptor);
                    }
                }
            }
            return new DeviceConfiguration(sensors);
        }
    }
}
