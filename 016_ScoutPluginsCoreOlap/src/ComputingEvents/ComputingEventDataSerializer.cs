/*
 * Wraps a typed event-data serializer so that it can be used through the untyped serializer
 * interface.
 */
namespace Scout.Plugins.Core.Olap.ComputingEvents
{
    public class ComputingEventDataSerializer<T> : IComputingEventDataSerializer
        where T : class, IComputingEventData
    {
        private readonly IComputingEventDataSerializer<T> _serializer;

        public ComputingEventDataSerializer(IComputingEventDataSerializer<T> serializer)
        {
            _serializer = serializer;
        }

        public byte[] Serialize(IComputingEventData eventData)
        {
            // The as cast passes null to the inner serializer when the data is another type, and
            // with no inner serializer both methods return null.
            return _serializer?.Serialize(eventData as T);
        }

        public IComputingEventData Deserialize(byte[] data)
        {
            return _serializer?.Deserialize(data);
        }
    }
}
