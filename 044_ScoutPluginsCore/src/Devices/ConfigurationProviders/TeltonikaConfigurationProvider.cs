/*
 * Builds the default sensor list for Teltonika devices from TeltonikaSensors.Sensors. Entries are
 * visited in enumeration order. The previous entry's name and item count are carried forward, so a
 * run of entries sharing a name is numbered as one series instead of repeating labels. Each entry
 * still maps to positions starting at its own Position.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.CoreProtocols.Teltonika;

namespace Scout.Plugins.Core.Devices.ConfigurationProviders
{
    public class TeltonikaConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        public DeviceConfiguration CreateDefaultConfiguration()
        {
            var sensors = new List<DeviceSensorDescriptor>();
            //Телтоникс (TeltonikaProtocol) имеет следующие параметры с одинаковым именем Dallas_1, Custom_8Bit1, Custom_16Bit1, Custom_32Bit1, 
            //они содержат разные данные
            //Для сенсоров Dallas_1, Custom_8Bit1, Custom_16Bit1, Custom_32Bit1 чтобы отобразить во вкладке датчики 0 и 1 параметр, начинаю нумерацию с 1, (1 и 2 параметр)
            //Остальные протоколы имеют уникальные имена у каждого параметра, обрабатываются по стандартной логике.
            var last_paramName = string.Empty;
            // Holds the item count of the entry visited just before this one. It starts at 0 and
            // is overwritten after every entry.
            int MaxItems = 0;
            foreach (var sensor in TeltonikaSensors.Sensors)
            {
                if (sensor.Value.MaxItems == 1)
                {
                    // A single-item entry whose name repeats the previous entry gets a number. A
                    // single-item entry with a new name keeps its bare name.
                    if (last_paramName == sensor.Value.Name)
                    {
                        // The number is the previous count plus one. If the previous "Dallas" had
                        // MaxItems 1, this one becomes "Dallas - №2".
                        DeviceSensorDescriptor descriptorMultiple = new DeviceSensorDescriptor(sensor.Value.DataType, sensor.Value.Position, sensor.Value.Name + string.Format(" - №{0}", MaxItems + 1));
                        sensors.Add(descriptorMultiple);
                    }
                    else
                    {
                        DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, sensor.Value.Position, sensor.Value.Name);
                        sensors.Add(descriptor);
                    }
                }
                else
                {
                    if (last_paramName == sensor.Value.Name)
                    {
                        int j = 0;
                        // The label index continues from the previous count while j restarts the
                        // position offset at 0. Example: previous MaxItems 3, this MaxItems 2
                        // gives labels №4 and №5 at Position+0 and Position+1.
                        for (int i = MaxItems; i < sensor.Value.MaxItems + MaxItems; i++)
                        {
                            DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, (ushort)(sensor.Value.Position + j), sensor.Value.Name + string.Format(" - №{0}", i + 1));
                            sensors.Add(descriptor);
                            j++;
                        }
                    }
                    else
                    {
                        // A new multi-item name labels its items №1..№MaxItems at Position+i.
                        for (int i = 0; i < sensor.Value.MaxItems; i++)
                        {
                            DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(sensor.Value.DataType, (ushort)(sensor.Value.Position + i), sensor.Value.Name + string.Format(" - №{0}", i + 1));
                            sensors.Add(descriptor);
                        }
                    }
                }
                // Only the immediately preceding entry is remembered, so name matching works on
                // adjacent entries alone.
                last_paramName = sensor.Value.Name;
                MaxItems = sensor.Value.MaxItems;
            }
            return new DeviceConfiguration(sensors);
        }
    }
}
