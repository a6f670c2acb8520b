/*
 * Builds the default sensor list for Galileo devices from GalileoSensors.Sensors. Single-item
 * entries map to one descriptor each. Multi-item entries expand into one descriptor per item. Two
 * locals carry the previous entry's name and item count from one iteration to the next. Entries
 * come in the order GalileoSensors.Sensors enumerates them, and that order decides when a
 * multi-item entry counts as continuing the previous one. Continuing entries shift their numbering
 * so that labels do not collide.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.CoreProtocols.Galileo;

namespace Scout.Plugins.Core.Devices.ConfigurationProviders
{
    public class GalileoConfigurationProvider : IDeviceTypeConfigurationProvider
    {
        public DeviceConfiguration CreateDefaultConfiguration()
        {
            var sensors = new List<DeviceSensorDescriptor>();
            //Галилео (GalileoCan) протокол имеет несколько параметров с одинаковым именем, они содержат разные данные
            //Для сенсоров Can8BitR, Bluetooth, Can8BitR2, User_CAN_16Bit, User_CAN_16Bit2, User_CAN_32Bit, User_Can_32Bit2 
            //Чтобы отобразить во вкладке датчики 0 и 1 параметр, начинаю нумерацию с 1, (1 и 2 параметр)
            //Остальные протоколы имеют уникальные имена у каждого параметра, обрабатываются по стандартной логике.
            var last_paramName = string.Empty;
            // Holds the MaxItems of the entry processed just before, and 0 before the first one.
            // It is updated after every entry, single-item ones included.
            int MaxItems = 0;
            foreach (var sensor in GalileoSensors.Sensors)
            {
                if (sensor.Value.MaxItems == 1)
                {
                    DeviceSensorDescriptor descriptor =
                        new DeviceSensorDescriptor(sensor.Value.DataType, sensor.Value.Position, sensor.Value.Name);
                    sensors.Add(descriptor);
                }
                else
                {
                    // This entry continues the previous one only when its name matches that one
                    // entry's name exactly.
                    if (last_paramName == sensor.Value.Name)
                    {
                        int k = 0;
                        // The label index i starts after the previous entry's item count, while k
                        // separately restarts the position offset at 0. Example: the previous
                        // entry has MaxItems 4 and this one has MaxItems 4. Then i runs 4..7 and
                        // the positions are Position+0..+3.
                        for (int i = MaxItems; i < sensor.Value.MaxItems + MaxItems; i++)
                        {
                            // The listed CAN, Bluetooth and User_CAN keys label with i itself;
                            // every other key labels with i+1. Continuing the example, a listed
                            // key gets №4..№7 and any other key gets №5..№8.
                            var n_param = sensor.Key != GalileoSensors.Param.Can8Bitr && sensor.Key != GalileoSensors.Param.Bluetooth &&
                                          sensor.Key != GalileoSensors.Param.Can8Bitr2 && sensor.Key != GalileoSensors.Param.User_CAN_16Bit &&
                                          sensor.Key != GalileoSensors.Param.User_CAN_16Bit2 && sensor.Key != GalileoSensors.Param.User_CAN_32Bit && sensor.Key != GalileoSensors.Param.User_CAN_32Bit2 ? (i + 1) : i;
                            DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(
                                sensor.Value.DataType, 
                                (ushort)(sensor.Value.Position + k),
                                sensor.Value.Name + string.Format(" - №{0}", n_param)
                                );
                            sensors.Add(descriptor);
                            k++;
                        }
                    }
                    else
                    {
                        // A multi-item entry starting a new name numbers from scratch. Listed keys
                        // get labels №0, №1 and so on; other keys get №1, №2 and so on, at
                        // Position+i.
                        for (int i = 0; i < sensor.Value.MaxItems; i++)
                        {
                            var n_param = sensor.Key != GalileoSensors.Param.Can8Bitr && sensor.Key != GalileoSensors.Param.Bluetooth &&
                                          sensor.Key != GalileoSensors.Param.Can8Bitr2 && sensor.Key != GalileoSensors.Param.User_CAN_16Bit &&
                                          sensor.Key != GalileoSensors.Param.User_CAN_16Bit2 && sensor.Key != GalileoSensors.Param.User_CAN_32Bit && sensor.Key != GalileoSensors.Param.User_CAN_32Bit2 ? (i+1) : i;
                            DeviceSensorDescriptor descriptor = new DeviceSensorDescriptor(
                                sensor.Value.DataType,
                                (ushort)(sensor.Value.Position + i),
                                sensor.Value.Name + string.Format(" - №{0}", n_param)
                                );
                            sensors.Add(descriptor);
                        }
                    }    
                }
                // The name and count are remembered for every entry, so the next entry is compared
                // only against this one.
                last_paramName = sensor.Value.Name;
                MaxItems = sensor.Value.MaxItems;
            }
            return new DeviceConfiguration(sensors);
        }

    }
}
