/*
 * Builds 16-bit virtual port numbers for DopMT600 sensors. The top bits are fixed at 0xE000, the
 * data type occupies bits 4–11, and the sensor type is ORed into the low byte.
 */
namespace Scout.Plugins.Core.Devices
{
    public static class DopMt600SensorHelper
    {
        /// <summary>
        /// Получить номер виртуального порта CAN для DopMT600
        /// </summary>
        public static ushort GetVirtualCanPortNumber(DeviceSensorDataType dataType)
        {
            // For example, a data type value of 2 gives 0xE000 | 0x20 = 0xE020, leaving the low
            // four bits zero.
            return (ushort)(0xE000 | ((byte)dataType << 4));
        }

        /// <summary>
        /// Получить номер виртуального порта NaviPack для DopMT600
        /// </summary>
        public static ushort GetVirtualNaviSensor(NaviPackVirtualSensorTypes sensorType)
        {
            return (ushort)(GetVirtualCanPortNumber(DeviceSensorDataType.NavigationExt) | (byte)sensorType);
        }

        /// <summary>
        /// These values are computed once, at type initialization, from the methods above.
        /// </summary>
        public static readonly ushort HDOP_PortNumber = GetVirtualNaviSensor(NaviPackVirtualSensorTypes.Hdop);
        public static readonly ushort VDOP_PortNumber = GetVirtualNaviSensor(NaviPackVirtualSensorTypes.Vdop);
        public static readonly ushort PDOP_PortNumber = GetVirtualNaviSensor(NaviPackVirtualSensorTypes.Pdop);
    }
}
