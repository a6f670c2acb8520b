/*
 * Reader contracts that build a value from a DeserializationStream with zero, one or two extra
 * parameters; T is covariant.
 */
namespace Scout.Infrastructure.Serialization
{
    public interface ICustomReader<out T>
    {
        T Read(DeserializationStream stream);
    }

    public interface ICustomReader<out T, TParam>
    {
        T Read(DeserializationStream stream, TParam param);
    }

    public interface ICustomReader<out T, TParam1, TParam2>
    {
        T Read(DeserializationStream stream, TParam1 param1, TParam2 param2);
    }
}
