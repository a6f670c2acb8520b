/*
 * Supplies the matching reader and writer for one type T.
 */
namespace Scout.Infrastructure.Serialization
{
    public interface ISerializationFactory<T>
    {
        ICustomReader<T> GetReader();
        ICustomWriter<T> GetWriter();
    }
}
