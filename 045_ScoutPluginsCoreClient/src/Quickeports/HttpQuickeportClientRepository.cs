/*
 * Implements the quickeport repository over Scout HTTP. The constructor builds a proxy on the
 * version "1" quickeports base service URI and registers custom serialization for four types.
 * StartReport and GetReportData each post their request to a relative method URI and return the
 * typed response.
 */
using Scout.Infrastructure.Net;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Quickeports;
using Scout.Plugins.Core.Quickeports.Serialization.V1;


namespace Scout.Plugins.Core.Client.Quickeports
{
    public sealed class HttpQuickeportClientRepository : IQuickeportClientRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpQuickeportClientRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.QuickeportsBase, "1"), false);
            var reader = new QuickeportReader();
            var writer = new QuickeportWriter();
            // A single reader instance and a single writer instance serve all four request and
            // response types registered below.
            _proxy.RegisterCustomSerialization<QuickeportStartRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<QuickeportDataRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<QuickeportStartResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<QuickeportDataResponse>(writer, reader);
        }

        public QuickeportStartResponse StartReport(QuickeportStartRequest request)
        {
            // QuickeportModel reads the status and report id from the ReportResponse inside this
            // result to decide whether to track the report.
            return _proxy.Post<QuickeportStartRequest, QuickeportStartResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/start"));
        }

        public QuickeportDataResponse GetReportData(QuickeportDataRequest request)
        {
            // Polled once per worker tick for each in-flight report by QuickeportModel.Process.
            return _proxy.Post<QuickeportDataRequest, QuickeportDataResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/data"));
        }
    }
}
