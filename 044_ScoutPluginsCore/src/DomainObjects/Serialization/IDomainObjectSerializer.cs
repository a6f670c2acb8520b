using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.DomainObjects.Serialization
{
    /// <summary>
    /// Читатель и писатель информации об объекте (неопределенного типа)
    /// </summary>
    public interface IDomainObjectSerializer
    {
        /// <summary>
        /// Получить объект который умеет читать информацию об объектах неопределенного типа
        /// </summary>
        /// <returns>Объект который умеет читать информацию об объектах неопределенного типа</returns>
        ICustomReader<object> GetReader();

        /// <summary>
        /// Получить объект который умеет записывать информацию об объектах неопределенного типа
        /// </summary>
        /// <returns>Объект который умеет писать информацию об объектах неопределенного типа</returns>
        ICustomWriter<object> GetWriter();
    }
}
