/*
 * Two serializer contracts that turn event data into bytes and back: one is untyped over
 * IComputingEventData, the other is bound to a single data class.
 */
namespace Scout.Plugins.Core.Olap.ComputingEvents
{
    public interface IComputingEventDataSerializer
    {
        byte[] Serialize(IComputingEventData eventData);
        IComputingEventData Deserialize(byte[] data);
    }

    public interface IComputingEventDataSerializer<T>
        where T : class, IComputingEventData
    {
        byte[] Serialize(T eventData);
        T Deserialize(byte[] data);
    }
}
