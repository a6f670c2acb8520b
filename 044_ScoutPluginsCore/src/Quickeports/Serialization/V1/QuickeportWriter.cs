/*
 * Writes the four Quickeport messages, each wrapped by WriteNullableClassWithVersion with the
 * Version constant. The public Write overloads are picked by the static type of the message
 * argument. Three of the bodies delegate their payload to one shared V2 ReportWriter.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Serialization.V2;

namespace Scout.Plugins.Core.Quickeports.Serialization.V1
{
    public class QuickeportWriter : ICustomWriter<QuickeportStartRequest>, ICustomWriter<QuickeportStartResponse>, ICustomWriter<QuickeportDataRequest>, ICustomWriter<QuickeportDataResponse>
    {
        private readonly ReportWriter _reportWriter = new ReportWriter();
        /// <summary>
        /// QuickeportReader accepts only 1. Raising this without a matching reader case makes every
        /// read of newly written data throw NotSupportedException.
        /// </summary>
        public const byte Version = 1;

        public void Write(SerializationStream stream, QuickeportStartRequest startRequest) => stream.WriteNullableClassWithVersion(startRequest, Version, WriteQuickeportStartRequest);

        public void Write(SerializationStream stream, QuickeportStartResponse startResponse) => stream.WriteNullableClassWithVersion(startResponse, Version, WriteQuickeportStartResponse);

        public void Write(SerializationStream stream, QuickeportDataRequest startRequest) => stream.WriteNullableClassWithVersion(startRequest, Version, WriteQuickeportDataRequest);

        public void Write(SerializationStream stream, QuickeportDataResponse startResponse) => stream.WriteNullableClassWithVersion(startResponse, Version, WriteQuickeportDataResponse);

        private void WriteQuickeportStartRequest(SerializationStream stream, QuickeportStartRequest startRequest)
        {
            // The payload goes through ReportWriter's own Write, so its layout is whatever that
            // writer defines.
            _reportWriter.Write(stream, startRequest.ReportRequest);
        }

        private void WriteQuickeportStartResponse(SerializationStream stream, QuickeportStartResponse startResponse)
        {
            _reportWriter.Write(stream, startResponse.ReportResponse);
        }

        private void WriteQuickeportDataRequest(SerializationStream stream, QuickeportDataRequest startRequest)
        {
            // Only the Guid is written; QuickeportReader reads it back with ReadGuid.
            stream.Write(startRequest.ReportId);
        }

        private void WriteQuickeportDataResponse(SerializationStream stream, QuickeportDataResponse startResponse)
        {
            _reportWriter.Write(stream, startResponse.ReportData);
        }
    }
}
