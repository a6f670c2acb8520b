/*
 * Rebuilds a CommunicatorMessage from a DeserializationStream. Read lets ReadNullableClass deal
 * with the null marker and hands the body to ReadCommunicatorMessage, which reads the fields in
 * the order CommunicatorMessageWriter writes them.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Net.Communication.Serialization
{
    public class CommunicatorMessageReader : ICustomReader<CommunicatorMessage>
    {
        public CommunicatorMessage Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadCommunicatorMessage);
        }

        private CommunicatorMessage ReadCommunicatorMessage(DeserializationStream stream)
        {
            // The order must stay session id, sender id, handler, method, argument to match the
            // writer; ToId is not in the stream and keeps its default.
            var sessionId = stream.ReadString();
            var fromId = stream.ReadScoutId();
            var handler = stream.ReadString();
            var method = stream.ReadString();
            var argument = stream.ReadString();

            return new CommunicatorMessage
            {
                SessionId = sessionId,
                FromId = fromId,
                Handler = handler,
                Method = method,
                Argument = argument,
            };
        }
    }
}
