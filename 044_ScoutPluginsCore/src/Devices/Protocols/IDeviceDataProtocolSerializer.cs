using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Devices.Protocols
{
    /// <summary>
    /// Читатель и писатель информации устройств
    /// </summary>
    public interface IDeviceDataProtocolSerializer
    {
        /// <summary>
        /// Получить объект который умеет читать информацию об объектах подходящих к интерфейсу IDeviceDataProtocolConfiguration
        /// </summary>
        /// <returns>Объект который умеет читать информацию об объектах подходящих к интерфейсу IDeviceDataProtocolConfiguration</returns>
        ICustomReader<IDeviceDataProtocolConfiguration> GetReader();

        /// <summary>
        /// Получить объект который умеет записывать информацию об объектах подходящих к интерфейсу IDeviceDataProtocolConfiguration
        /// </summary>
        /// <returns>Объект который умеет писать информацию об объектах подходящих к интерфейсу IDeviceDataProtocolConfiguration</returns>
        ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter();
    }
}
