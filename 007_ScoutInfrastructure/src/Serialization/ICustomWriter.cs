/*
 * Writes a value of T to a SerializationStream; T is contravariant.
 */
namespace Scout.Infrastructure.Serialization
{
    public interface ICustomWriter<in T>
    {
        void Write(SerializationStream stream, T data);
    }
}
