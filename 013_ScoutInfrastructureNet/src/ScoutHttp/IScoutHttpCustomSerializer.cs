/*
 * Converts values of T to bytes and back for ScoutHttp.
 */
namespace Scout.Infrastructure.Net.ScoutHttp
{
    public interface IScoutHttpCustomSerializer<T>
    {
        byte[] Serialize(T data);

        T Deserialize(byte[] bytes);
    }
}
