/*
 * Reads the four Quickeport messages, each framed with a version byte through
 * ReadNullableClassWithVersion. Every builder receives that byte and switches on it: version 1 is
 * the only layout handled, and any other version throws NotSupportedException. Both start messages
 * and the data response hand their report payload to one shared V2 ReportReader, while the data
 * request body is a lone Guid. QuickeportWriter in this namespace stamps Version 1, so the two
 * stay in step only while its constant has a case here.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Serialization.V2;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Contracts;

namespace Scout.Plugins.Core.Quickeports.Serialization.V1
{
    public class QuickeportReader : ICustomReader<QuickeportStartRequest>, ICustomReader<QuickeportStartResponse>, ICustomReader<QuickeportDataRequest>, ICustomReader<QuickeportDataResponse>
    {
        /// <summary>
        /// One instance, reused for every read.
        /// </summary>
        private readonly ReportReader _reportReader = new ReportReader();

        QuickeportStartRequest ICustomReader<QuickeportStartRequest>.Read(DeserializationStream stream) => stream.ReadNullableClassWithVersion(ReadQuickeportStartRequest);

        QuickeportStartResponse ICustomReader<QuickeportStartResponse>.Read(DeserializationStream stream) => stream.ReadNullableClassWithVersion(ReadQuickeportStartResponse);

        QuickeportDataRequest ICustomReader<QuickeportDataRequest>.Read(DeserializationStream stream) => stream.ReadNullableClassWithVersion(ReadQuickeportDataRequest);

        QuickeportDataResponse ICustomReader<QuickeportDataResponse>.Read(DeserializationStream stream) => stream.ReadNullableClassWithVersion(ReadQuickeportDataResponse);

        private QuickeportStartRequest ReadQuickeportStartRequest(DeserializationStream stream, byte version)
        {
            // A new format needs its own case here while case 1 stays; otherwise data already
            // written as version 1 stops reading.
            switch (version)
            {
                case 1:
                    // Casting to the exact ICustomReader<T> picks which report payload type the
                    // shared reader parses.
                    return new QuickeportStartRequest((_reportReader as ICustomReader<ReportRequest>)?.Read(stream));
                default:
                    throw new NotSupportedException($"Unsupported version: {version}");
            }
        }

        private QuickeportStartResponse ReadQuickeportStartResponse(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return new QuickeportStartResponse((_reportReader as ICustomReader<ReportResponse>)?.Read(stream));
                default:
                    throw new NotSupportedException($"Unsupported version: {version}");
            }
        }

        private QuickeportDataRequest ReadQuickeportDataRequest(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    // The body is only the Guid, matching the writer's single stream.Write of
                    // ReportId.
                    var reportId = stream.ReadGuid();
                    return new QuickeportDataRequest(reportId);
                default:
                    throw new NotSupportedException($"Unsupported version: {version}");
            }
        }

        private QuickeportDataResponse ReadQuickeportDataResponse(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:
                    return new QuickeportDataResponse((_reportReader as ICustomReader<ReportDataDto>)?.Read(stream));
                default:
                    throw new NotSupportedException($"Unsupported version: {version}");
            }
        }
    }
}
