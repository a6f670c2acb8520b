/*
 * Writes a CommunicatorMessage to a SerializationStream. WriteNullableClass records whether the
 * message is null and calls WriteCommunicatorMessage for the body, and the reader mirrors that
 * field order.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Net.Communication.Serialization
{
    public class CommunicatorMessageWriter : ICustomWriter<CommunicatorMessage>
    {
        public void Write(SerializationStream stream, CommunicatorMessage data)
        {
            stream.WriteNullableClass(data, WriteCommunicatorMessage);
        }

        private static void WriteCommunicatorMessage(SerializationStream stream, CommunicatorMessage data)
        {
            // ToId is not written, so it does not survive a write and read round trip.
            stream.Write(data.SessionId);
            stream.Write(data.FromId);
            stream.Write(data.Handler);
            stream.Write(data.Method);
            stream.Write(data.Argument);
        }
    }
}
