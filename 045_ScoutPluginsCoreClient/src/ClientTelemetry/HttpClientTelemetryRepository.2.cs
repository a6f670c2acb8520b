/*
 * Sends batches of client telemetry to the server through the Scout HTTP proxy. The constructor
 * binds a proxy to the client-telemetry base service URI and registers the telemetry reader and
 * writer for settings responses and data collections, so ReportActivity can post a collection to
 * the write-only report method.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Platform.ClientTelemetry;
using Scout.Platform.ClientTelemetry.Serialization;

namespace Scout.Plugins.Core.Client.ClientTelemetry
{
    public sealed class HttpClientTelemetryRepository : IClientTelemetryRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpClientTelemetryRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ClientTelemetryBase), false);

            var reader = new HttpClientTelemetryReader();
            var writer = new HttpClientTelemetryWriter();

            _proxy.RegisterCustomSerialization<ClientTelemetrySettingsResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<ClientTelemetryDataDtoCollection>(writer, reader);
        }

        public void ReportActivity(ClientTelemetryDataDtoCollection data)
        {
            _proxy.Post(data, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("report"));
        }
    }
}
