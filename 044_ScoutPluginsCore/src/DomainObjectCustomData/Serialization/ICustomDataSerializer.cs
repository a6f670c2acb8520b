using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.DomainObjectCustomData.Serialization
{
    /// <summary>
    /// Reader and writer handle ICustomData values. Both sides must use the same format, so change
    /// them together.
    /// </summary>
    public interface ICustomDataSerializer
    {
        /// <summary>
        /// Получить объект который умеет читать объекты подходящих к интерфейсу ICustomData
        /// </summary>
        /// <returns>Объект который умеет читать объекты подходящих к интерфейсу ICustomData</returns>
        ICustomReader<ICustomData> GetReader();

        /// <summary>
        /// Получить объект который умеет записывать объекты подходящих к интерфейсу ICustomData
        /// </summary>
        /// <returns>Объект который умеет писать объекты подходящих к интерфейсу ICustomData</returns>
        ICustomWriter<ICustomData> GetWriter();
    }
}
