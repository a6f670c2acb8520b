/*
 * Builds the default sensor list for Navtelecom devices from NavtelecomSensors.Sensors.
 * Single-item entries keep their position and name. Multi-item entries expand into one descriptor
 * per item, at consecutive positions, numbered from 1. For two tire-related keys the number is
 * placed inside the name rather than after it.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.CoreProtocols.Navtelecom;

namespace Scout.Plugins.Core.Devices.ConfigurationProviders
{
    public class NavtelecomConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        public DeviceConfiguration CreateDefaultConfiguration()
        {
            var sensors = new List<DeviceSensorDescriptor>();
            foreach (var sensor in NavtelecomSensors.Sensors)
            {
                if (sensor.Value.MaxItems == 1)
                {
                    DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, sensor.Value.Position, sensor.Value.Name);
                    sensors.Add(descriptor);
                }
                else
                {
                    // For TirePressure and TirePressureTemperature, Name is used as a format
                    // string. The " - №n" text is substituted into its {0} placeholder instead of
                    // being appended.
                    if (sensor.Key == NavtelecomSensors.Param.TirePressure || sensor.Key == NavtelecomSensors.Param.TirePressureTemperature)
                    {
                        for (int i = 0; i < sensor.Value.MaxItems; i++)
                        {
                            DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, (ushort)(sensor.Value.Position + i), string.Format(sensor.Value.Name, string.Format(" - №{0}", i + 1)));
                            sensors.Add(descriptor);
                        }
                    }
                    else
                    {
                        // All other multi-item entries append " - №n" to the name, n = i+1.
                        // MaxItems 2 at Position 20 gives №1 at 20 and №2 at 21.
                        for (int i = 0; i < sensor.Value.MaxItems; i++)
                        {
                            DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, (ushort)(sensor.Value.Position + i), sensor.Value.Name + string.Format(" - №{0}", i + 1));
                            sensors.Add(descriptor);
                        }
                    }
                }
            }
            return new DeviceConfiguration(sensors);
        }
    }
}
