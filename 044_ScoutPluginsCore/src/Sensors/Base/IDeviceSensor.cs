namespace Scout.Plugins.Core.Sensors.Base
{
    /// <summary>
    /// Описание датчика устройства
    /// </summary>
    public interface IDeviceSensor
    {
        /// <summary>
        /// Описание датчика
        /// </summary>
        Devices.DeviceSensorInfo DeviceSensorInfo { get; set; }
    }
}
