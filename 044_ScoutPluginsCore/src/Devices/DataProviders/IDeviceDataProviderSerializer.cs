using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Devices.DataProviders
{
    /// <summary>
    /// Supplies a reader and a writer for the same configuration interface. Data written by one is
    /// meant to be read by the other, so both must change together.
    /// </summary>
    public interface IDeviceDataProviderSerializer
    {
        /// <summary>
        /// Получить объект который умеет читать информацию об объектах подходящих к интерфейсу IDeviceDataProviderConfiguration
        /// </summary>
        /// <returns>Объект который умеет читать информацию об объектах подходящих к интерфейсу IDeviceDataProviderConfiguration</returns>
        ICustomReader<IDeviceDataProviderConfiguration> GetReader();

        /// <summary>
        /// Получить объект который умеет записывать информацию об объектах подходящих к интерфейсу IDeviceDataProviderConfiguration
        /// </summary>
        /// <returns>Объект который умеет писать информацию об объектах подходящих к интерфейсу IDeviceDataProviderConfiguration</returns>
        ICustomWriter<IDeviceDataProviderConfiguration> GetWriter();
    }
}
