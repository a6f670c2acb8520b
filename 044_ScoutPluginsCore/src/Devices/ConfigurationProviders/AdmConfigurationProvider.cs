/*
 * Builds the default sensor list for ADM devices from AdmSensors.Sensors. An entry with MaxItems
 * of 1 becomes one descriptor at its own position with its plain name. An entry with more items
 * expands into one descriptor per item, at consecutive positions and with numbered names.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.CoreProtocols.Adm;

namespace Scout.Plugins.Core.Devices.ConfigurationProviders
{
    public class AdmConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        public DeviceConfiguration CreateDefaultConfiguration()
        {
            var sensors = new List<DeviceSensorDescriptor>();
            foreach (var sensor in AdmSensors.Sensors)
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
                        // Numbering here starts at 1: Position 10 with MaxItems 3 gives positions
                        // 10, 11 and 12, named "Name - №1" to "Name - №3".
                        DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, (ushort)(sensor.Value.Position + i), sensor.Value.Name + string.Format(" - №{0}", i + 1));
                        sensors.Add(descriptor);
                    }
                }
            }
            return new DeviceConfiguration(sensors);
        }
    }
}
